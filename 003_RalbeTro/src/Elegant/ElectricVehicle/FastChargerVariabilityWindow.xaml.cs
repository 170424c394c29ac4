using System.Windows;

namespace RalbeTro.Elegant.ElectricVehicle
{
    /// <summary>
    /// Edits the variability settings of a fast charger; its DataContext is a FastChargerViewModel
    /// over a clone, whose OkCommand closes the dialog with a true result.
    /// </summary>
    public partial class FastChargerVariabilityWindow : Window
    {
        public FastChargerVariabilityWindow()
        {
            InitializeComponent();
        }
    }
}
