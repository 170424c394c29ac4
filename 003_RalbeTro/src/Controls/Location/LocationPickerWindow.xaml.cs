using System.Windows;

namespace RalbeTro.Controls.Location
{
    /// <summary>
    /// Interaction logic for LocationPickerWindow.xaml
    /// </summary>
    public partial class LocationPickerWindow : Window
    {
        /// <summary>
        /// Window hosting the picker view; its DataContext reaches the view by inheritance.
        /// </summary>
        public LocationPickerWindow()
        {
            InitializeComponent();
        }
    }
}
