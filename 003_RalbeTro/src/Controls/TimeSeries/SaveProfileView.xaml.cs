/*
 * Holds what a save-profile dialog collects, a profile name and whether it is the default, storing
 * each through the inherited Set helper, beside a window code-behind that only loads its XAML.
 */
using JalleTro;

namespace RalbeTro.Controls.TimeSeries
{
    public class SaveProfileViewModel : ViewModelBase
    {
        private string _name;
        private bool _isDefault;

        public string Name
        {
            get => _name;
            set => Set(ref _name, value);
        }

        public bool IsDefault
        {
            get => _isDefault;
            set => Set(ref _isDefault, value);
        }
    }

    /// <summary>
    /// Interaction logic for SaveProfileWindow.xaml
    /// </summary>
    public partial class SaveProfileWindow
    {
        public SaveProfileWindow()
        {
            InitializeComponent();
        }
    }
}
