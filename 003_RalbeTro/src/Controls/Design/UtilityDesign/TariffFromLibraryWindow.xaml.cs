/*
 * Code-behind for the window whose markup is loaded by InitializeComponent.
 */
using System.Windows;

namespace RalbeTro.Controls.Design.UtilityDesign
{
    /// <summary>
    /// Interaction logic for TariffFromLibraryWindow.xaml
    /// </summary>
    public partial class TariffFromLibraryWindow : Window
    {
        public TariffFromLibraryWindow()
        {
            InitializeComponent();
        }
    }
}
