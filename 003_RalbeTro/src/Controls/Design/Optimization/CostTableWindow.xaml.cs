/*
 * Dialog code-behind: OK sets DialogResult to true, which in WPF closes a window opened with
 * ShowDialog.
 */
using System.Windows;

namespace RalbeTro.Controls.Design.Optimization
{
    public partial class CostTableWindow
    {
        public CostTableWindow()
        {
            InitializeComponent();
        }

        private void OkOnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
