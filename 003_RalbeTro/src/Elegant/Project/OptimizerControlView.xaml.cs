/*
 * Code-behind for the optimizer control panel; it only builds its XAML content and adds no
 * behaviour.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalbeTro.Elegant.Project
{
    /// <summary>
    /// Interaction logic for OptimizerControlView.xaml
    /// </summary>
    public partial class OptimizerControlView : UserControl
    {
        public OptimizerControlView()
        {
            InitializeComponent();
        }
    }
}
