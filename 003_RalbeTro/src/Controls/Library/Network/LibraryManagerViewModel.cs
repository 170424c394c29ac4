/*
 * Keeps a list of libraries the user has chosen from the network picker dialog and lets the
 * selected one be removed. Show opens the manager as a modal window over a new view model. Adding
 * goes through the picker, and a library whose Id is already listed is dropped, so adding through
 * this path never lists an Id twice.
 */
using ObvoMex.Common;
using JalleTro;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace RalbeTro.Controls.Library.Network
{
    using Library = ObvoMex.Common.Library;

    public class LibraryManagerViewModel : ViewModelBase
    {
        private Library _selectedLibrary;

        public LibraryManagerViewModel()
        {
            AddNetworkLibraryCommand = new RelayCommand(AddNetworkLibrary, "LMVM AddNetwork");
            AddLocalLibraryCommand = new RelayCommand(AddLocalLibrary, "LMVM AddLocal");
            RemoveLibraryCommand = new RelayCommand(RemoveLibrary, "LMVM Remove");
            Libraries = new ObservableCollection<Library>();
        }

        public ObservableCollection<Library> Libraries { get; private set; }
        public Library SelectedLibrary { get { return _selectedLibrary; } set { Set(ref _selectedLibrary, value); } }
            
        public ICommand AddNetworkLibraryCommand { get; set; }
        public ICommand AddLocalLibraryCommand { get; set; }
        public ICommand RemoveLibraryCommand { get; set; }
        
        void AddNetworkLibrary()
        {
            // Returns null when the picker is cancelled or nothing was selected, and then nothing
            // is added.
            Library lib = LibraryPickerViewModel.ShowManager();

            if (lib == null)
                return;

            // Duplicates are judged by Id alone, so a renamed copy of a listed library is still
            // skipped.
            Library existingLibrary = Libraries.FirstOrDefault(x => x.Id == lib.Id);

            if (existingLibrary != null)
                return;

            Libraries.Add(lib);
        }

        void AddLocalLibrary()
        {
        }

        void RemoveLibrary()
        {
            if (SelectedLibrary == null)
                return;
            // Removal goes by the selected instance, and the collection's own notifications update
            // the view.
            Libraries.Remove(SelectedLibrary);
        }

        public static void Show()
        {
            LibraryManagerViewModel viewModel = new LibraryManagerViewModel();
            var window = new LibraryManagerWindow {DataContext = viewModel};
            window.ShowDialog();
        }
    }
}
