/*
 * Code-behind whose only work is loading the control's XAML-defined layout.
 */
using System.Windows.Controls;

namespace RalbeTro.Elegant.Components
{
    public partial class WindTurbineAdvancedView : UserControl
    {
        public WindTurbineAdvancedView()
        {
            InitializeComponent();
        }
    }
}
