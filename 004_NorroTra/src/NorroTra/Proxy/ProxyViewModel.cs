/*
 * Wraps a ProxyModel for editing, marks it as modified when any of its properties change, and
 * writes it to application settings when the save command runs.
 */
using System.Windows.Input;
using NorroTra.Properties;
using BelviNia.Utils;
using JalleTro;

namespace NorroTra.Proxy
{
    public class ProxyViewModel : ViewModelBase
    {
        public ProxyViewModel(ProxyModel proxy)
        {
            Model = proxy ?? new ProxyModel();
            // Any model property change counts, including the two encrypted-password fields, and
            // stays flagged until Save.
            Model.PropertyChanged += (sender, args) => Modified = true;
            SaveProxyCommand = new RelayCommand(Save, "MW SaveProxy");
        }

        public ICommand SaveProxyCommand { get; }

        private bool _modified;

        public ProxyModel Model { get; }

        public bool Modified
        {
            get => _modified;
            private set => Set(ref _modified, value, "Modified");
        }

        public void Save()
        {
            Settings.Default.Proxy = Model;
            Settings.Default.SafeSave();
            // Reached only if SafeSave returns normally, so Modified stays true when saving
            // throws.
            Modified = false;
        }
    }
}
