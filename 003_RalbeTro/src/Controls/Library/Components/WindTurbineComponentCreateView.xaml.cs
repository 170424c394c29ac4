/*
 * Code-behind whose constructor just loads this user control's XAML-defined layout.
 */
using System.Windows.Controls;

namespace RalbeTro.Controls.Library.Components
{
    public partial class WindTurbineComponentCreateView : UserControl
    {
        public WindTurbineComponentCreateView()
        {
            InitializeComponent();
        }
    }
}
