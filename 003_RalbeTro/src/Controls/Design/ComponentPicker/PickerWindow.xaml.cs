using System.Windows;

namespace RalbeTro.Controls.Design.ComponentPicker
{
    /// <summary>
    /// Interaction logic for PickerWindow.xaml
    /// </summary>
    public partial class PickerWindow : Window
    {
        public PickerWindow()
        {
            // Window with no extra code behind it.
            InitializeComponent();
        }
    }
}
