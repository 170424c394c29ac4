/*
 * Picks the data template for a storage energy model by its runtime type, using five template
 * properties set from outside.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using BelviNia.Model.Components.Storage;

namespace RalbeTro.Controls.Design.StorageDesign
{
    public class EnergyModelTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// The checks run in order and the first match wins. A null item or a non-EnergyModel falls
        /// back to IdealizedTemplate. An EnergyModel of any type not tested here throws
        /// ArgumentException. A template property that was never set makes this return null.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            EnergyModel model = item as EnergyModel;
            if (model == null)
                return IdealizedTemplate;
            if (model is CustomEnergyModel)
                return CustomTemplate;
            if (model is FlywheelEnergyModel)
                return FlywheelTemplate;
            if (model is IdealizedEnergyModel)
                return IdealizedTemplate;
            if (model is KineticEnergyModel)
                return KineticTemplate;
            if (model is ModifiedKibamEnergyModel)
                return ModifiedKibamTemplate;
            throw new ArgumentException("EnergyModelTemplateSelector: data template not supported");
        }
        public DataTemplate IdealizedTemplate { get; set; }
        public DataTemplate CustomTemplate { get; set; }
        public DataTemplate FlywheelTemplate { get; set; }
        public DataTemplate KineticTemplate { get; set; }
        public DataTemplate ModifiedKibamTemplate { get; set; }
    }
}
