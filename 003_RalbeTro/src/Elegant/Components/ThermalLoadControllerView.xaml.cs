/*
 * Code-behind for the thermal load controller view; its constructor only loads the XAML.
 */
using System.Windows.Controls;

namespace RalbeTro.Elegant.Components
{
    /// <summary>
    /// Interaction logic for ThermalLoadControllerView.xaml
    /// </summary>
    public partial class ThermalLoadControllerView : UserControl
    {
        public ThermalLoadControllerView()
        {
            InitializeComponent();
        }
    }
}
