/*
 * Code-behind for the variables editor view: clicking the winners toggle shows or hides the
 * winning-sizes grid row by resizing it.
 */
using Telerik.Windows.Controls;
using System.Windows;
using System.Windows.Controls;

// ReSharper disable once CheckNamespace

namespace RalbeTro.Controls.Design.Variables
{
    /// <summary>
    /// Interaction logic for OptimizationVariablesEditorView.xaml
    /// </summary>
    public partial class OptimizationVariablesEditorView : UserControl
    {
        public OptimizationVariablesEditorView()
        {
            InitializeComponent();
        }

        private void WinnersToggle_OnClick(object sender, RoutedEventArgs e)
        {
            // Clicks from any sender that is not a RadToggleButton are ignored.
            var toggleButton = sender as RadToggleButton;
            if (toggleButton == null)
            {
                return;
            }
            // Checked gives the row all remaining space through star sizing. Unchecked or
            // indeterminate (null) collapses it to zero height.
            WinningSizesRow.Height = toggleButton.IsChecked == true ? new GridLength(1, GridUnitType.Star) : new GridLength(0);
        }
    }
}
