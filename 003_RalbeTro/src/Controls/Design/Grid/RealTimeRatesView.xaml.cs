/*
 * Code-behind for a user control with no logic of its own; the constructor only builds the XAML
 * layout.
 */
using System.Windows.Controls;

namespace RalbeTro.Controls.Design.Grid
{
    public partial class RealTimeRatesView : UserControl
    {
        
        public RealTimeRatesView()
        {
            this.InitializeComponent();
        }
        
    }
}
