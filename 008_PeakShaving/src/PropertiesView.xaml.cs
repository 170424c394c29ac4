using System.Windows;

namespace PeakShaving
{
    /// <summary>
    /// The settings window (File page and main view model "Properties"): its DataContext is a PropertiesViewModel,
    /// whose commands close it (CommandParameter = the window).
    /// </summary>
    public partial class PropertiesView : Window
    {
        public PropertiesView()
        {
            InitializeComponent();
        }
    }
}
