/*
 * Loads the XAML layout and handles delete buttons in a grid. Each button's Tag holds a
 * FuelCurveElement, and a click removes that element from the GeneratorViewModel's fuel curve;
 * nothing is removed when DataContext is another type.
 */
using System.Windows;
using System.Windows.Controls;
using RalbeTro.Controls.Design;
using BelviNia.Model.Components;

namespace RalbeTro.Elegant.Components
{
    public partial class GeneratorAdvancedPropertiesView : UserControl
    {
        public GeneratorAdvancedPropertiesView()
        {
            InitializeComponent();
        }

        private void Delete_OnClick(object sender, RoutedEventArgs e)
        {
            if (!(sender is Button button)) return;
            var id = button.Tag as FuelCurveElement;
            // Committing the pending edit first keeps the grid from holding an open edit on a row
            // that is about to be removed.
            DataGrid.CommitEdit();
            (DataContext as GeneratorViewModel)?.Component.FuelCurve.Remove(id);
        }
    }
}
