/*
 * Chooses a DataTemplate, looked up as a resource from the container, for each entry of a micro
 * grid list. Generator and CHP item view models get "EntryWithFuelTemplate", and everything else
 * gets "EntryTemplate".
 */
using System.Windows;
using System.Windows.Controls;
using BelviNia.Model;
using static BelviNia.Model.MicroGrid;

namespace RalbeTro.Controls.Library
{
    public class MicroGridItemTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object obj, DependencyObject container)
        {
            // Returns null for a null item or a container that is not a FrameworkElement.
            if (!(container is FrameworkElement element) || obj == null)
            {
                return null;
            }

            string template = "EntryTemplate";
            if (obj is ItemViewModel itemViewModel)
            {
                MicroGrid.ItemKind kind = itemViewModel.Kind;
                if (kind == MicroGrid.ItemKind.Generator || kind == MicroGrid.ItemKind.CHP)
                {
                    template = "EntryWithFuelTemplate";
                }
            }

            // FindResource throws when the key cannot be found; a resource that is not a
            // DataTemplate yields null.
            return element.FindResource(template) as DataTemplate;
        }
    }
}
