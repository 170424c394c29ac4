/*
 * Lists the current user's network libraries and lets them be created, renamed or deleted.
 * ShowManager opens the picker as a dialog and returns the chosen library. Every command awaits
 * its client call and then Refresh, which swaps in a new collection from the server and clears the
 * selection. Create and rename ask for a name through the properties dialog and stop when it is
 * cancelled.
 */
using ObvoMex.Model;
using ObvoMex.Utils;
using BelviNia.Model;
using JalleTro;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using ObvoMex.Common;
using LibraryPickerWindow = RalbeTro.Controls.Library.Network.LibraryPickerWindow;

namespace RalbeTro.Controls.Library.Network
{
    using Common = ObvoMex.Common;

    public class LibraryPickerViewModel : ViewModelBase
    {
        private ObservableCollection<Common.Library> _libraries;
        private Common.Library _selectedLibrary;

        public LibraryPickerViewModel()
        {
            NewLibraryCommand = new RelayCommand(async () => await CreateLibrary(), "LPVM New");
            DeleteLibraryCommand = new RelayCommand(async () => await DeleteLibrary(), "LPVM Delete");
            RenameLibraryCommand = new RelayCommand(async () => await RenameLibrary(), "LPVM Rename");
            // The client is tied to the user name and email in StaticBrinotiaBase. Refresh is not
            // awaited, so the list fills in when the first fetch completes.
            Client = NetworkLibraryClient.Create(StaticBrinotiaBase.Username, StaticBrinotiaBase.Email, true);
            Refresh();
        }

        public ICommand NewLibraryCommand { get; private set; }
        public ICommand DeleteLibraryCommand { get; private set; }
        public ICommand RenameLibraryCommand { get; private set; }

        public ObservableCollection<Common.Library> Libraries
        {
            get { return _libraries; }
            private set { Set(ref _libraries, value); }
        }

        public Common.Library SelectedLibrary
        {
            get { return _selectedLibrary; }
            set { Set(ref _selectedLibrary, value); }
        }

        private NetworkLibraryClient Client { get; }

        async Task CreateLibrary()
        {
            // The dialog opens prefilled with "library"; a null result means cancelled.
            string name = Controls.Library.Network.LibraryPropertiesViewModel.Show("library");

            if (name == null)
                return;

            await Client.CreateLibrary(name);

            await Refresh();
        }

        async Task DeleteLibrary()
        {
            if (SelectedLibrary == null)
                return;

            // The server call goes by Id, and the refresh that follows drops the now stale
            // selection.
            await Client.DeleteLibrary(SelectedLibrary.Id);

            await Refresh();
        }

        async Task RenameLibrary()
        {
            if (SelectedLibrary == null)
                return;

            // The dialog starts from the current name; a null result means cancelled, and nothing
            // is sent.
            var name = Controls.Library.Network.LibraryPropertiesViewModel.Show(SelectedLibrary.Name);

            if (name == null)
                return;

            await Client.UpdateLibrary(SelectedLibrary.Id, name);

            await Refresh();
        }

        async Task Refresh()
        {
            IEnumerable<Common.Library> libraries = await Client.GetLibraries().ConfigureAwait(false);
            // A new collection replaces the old one rather than being refilled, so bindings see
            // Libraries change. The selection is cleared because it pointed into the old list.
            Libraries = new ObservableCollection<Common.Library>(libraries);
            SelectedLibrary = null;
        }

        public static Common.Library ShowManager()
        {
            var viewModel = new LibraryPickerViewModel();
            var window = new LibraryPickerWindow { DataContext = viewModel };
            bool? doSelect = window.ShowDialog();

            // Returns null unless the dialog closed with a true result; otherwise it returns the
            // library selected at that moment, which may itself be null.
            if (doSelect != true)
                return null;
            return viewModel.SelectedLibrary;
        }
    }
}
