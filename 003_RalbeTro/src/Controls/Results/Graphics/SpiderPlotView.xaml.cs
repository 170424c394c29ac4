/*
 * Code-behind that only loads the spider plot's XAML.
 */
using System.Windows.Controls;

namespace RalbeTro.Controls.Results.Graphics
{
    public partial class SpiderPlotView : UserControl
    {
        public SpiderPlotView()
        {
            InitializeComponent();
        }
    }
}
