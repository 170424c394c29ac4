/*
 * Code-behind for the optimizer control view; it only loads the XAML.
 */
using System.Windows.Controls;

namespace RalbeTro.Controls.Design.SystemControl
{
    public partial class OptimizerControlView : UserControl
    {
        public OptimizerControlView()
        {
            InitializeComponent();
        }
    }
}
