/*
 * Code-behind for a WPF user control whose constructor only loads the layout defined in its XAML.
 */
using System.Windows.Controls;

namespace RalbeTro.Controls.Library.Components.Storage
{
    /// <summary>
    /// Interaction logic for FlywheelEnergyView.xaml
    /// </summary>
    public partial class FlywheelEnergyView : UserControl
    {
        public FlywheelEnergyView()
        {
            InitializeComponent();
        }
    }
}
