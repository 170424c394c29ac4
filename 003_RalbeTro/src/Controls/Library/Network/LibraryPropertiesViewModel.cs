/*
 * Opens a modal dialog to edit a name, prefilled with the given value. It returns the edited name
 * when the dialog result is true and null otherwise; callers treat null as cancel.
 */
using JalleTro;

namespace RalbeTro.Controls.Library.Network
{
    public class LibraryPropertiesViewModel : ViewModelBase
    {
        private string _name;
        public string Name { get { return _name; } set { Set(ref _name, value); } }
        
        public static string Show(string name)
        {
            LibraryPropertiesViewModel viewModel = new LibraryPropertiesViewModel
            {
                Name = name
            };


            var window = new LibraryPropertiesWindow { DataContext = viewModel };
            return window.ShowDialog() == true ? viewModel.Name : null;
        }
    }
}
