/*
 * Chooses a XAML data template for a custom component from the runtime type of its
 * CustomViewModel's Custom. The internal, external, Matlab and PV power templates are each
 * supplied through a property.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using BelviNia.Model.Components;

namespace RalbeTro.Controls.Design.CustomDesign
{
    public class CustomTemplateSelector : DataTemplateSelector
    {
        public DataTemplate InternalTemplate { get; set; }
        public DataTemplate ExternalTemplate { get; set; }
        public DataTemplate MatlabTemplate { get; set; }
        public DataTemplate PvPowerTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // A null item gets the internal template instead of an exception.
            if (item == null)
            {
                return InternalTemplate;
            }

            CustomViewModel model = item as CustomViewModel;

            if (model?.Custom is InternalCustom)
            {
                return InternalTemplate;
            }
            if (model?.Custom is ExternalCustom)
            {
                return ExternalTemplate;
            }
            if (model?.Custom is MatlabCustom)
            {
                return MatlabTemplate;
            }
            if (model?.Custom is PvPowerCustom)
            {
                return PvPowerTemplate;
            }

            // A non-null item that is not a CustomViewModel, or whose Custom is none of the four
            // types, throws.
            throw new ArgumentException("CustomTemplateSelector: data template not supported.");
        }
    }
}
