/*
 * Code-behind for a WPF user control with no logic of its own beyond loading its XAML layout.
 */
using System.Windows.Controls;

namespace RalbeTro.Controls.Library.Components.Storage
{
    /// <summary>
    /// Interaction logic for IdealizedEnergyView.xaml
    /// </summary>
    public partial class IdealizedEnergyView : UserControl
    {
        public IdealizedEnergyView()
        {
            InitializeComponent();
        }
    }
}
