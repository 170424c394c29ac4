/*
 * Code-behind for the optimizer control window; it only loads the XAML.
 */
using System.Windows;

namespace RalbeTro.Controls.Design.SystemControl
{
    public partial class OptimizerControlWindow : Window
    {
        public OptimizerControlWindow()
        {
            InitializeComponent();
        }
    }
}
