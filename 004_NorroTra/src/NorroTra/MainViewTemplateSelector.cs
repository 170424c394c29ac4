/*
 * Chooses the main window's template from the view model's SelectedView: Pro, Grid and Front each
 * get their own template, and anything else, including an item that is not a MainWindowViewModel,
 * gets the admin template. An unassigned template property yields null.
 */
using RalbeTro.Controls.Library;
using System.Windows;
using System.Windows.Controls;

namespace NorroTra
{
    public class MainViewTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var model = item as MainWindowViewModel;
            if (model == null)
            {
                // We're probably at design time - no way to know, so just go with admin.
                return AdminTemplate;
            }

            switch (model.SelectedView)
            {
                case MainWindowViewModel.ViewChoice.Pro:
                    return ProTemplate;
                case MainWindowViewModel.ViewChoice.Grid:
                    return GridTemplate;
                case MainWindowViewModel.ViewChoice.Front:
                    return FrontOfTheMeterTemplate;
                // Any other ViewChoice value also falls back to the admin template.
                default:
                    return AdminTemplate;
            }
        }

        public DataTemplate AdminTemplate { get; set; }
        public DataTemplate ProTemplate { get; set; }
        public DataTemplate GridTemplate { get; set; }
        public DataTemplate FrontOfTheMeterTemplate { get; set; }
    }
}
