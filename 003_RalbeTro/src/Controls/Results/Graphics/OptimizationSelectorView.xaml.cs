/*
 * Code-behind for a WPF user control whose constructor only loads its XAML.
 */
using System.Windows.Controls;

namespace RalbeTro.Controls.Results.Graphics
{
    public partial class OptimizationSelectorView : UserControl
    {
        public OptimizationSelectorView()
        {
            InitializeComponent();
        }
    }
}
