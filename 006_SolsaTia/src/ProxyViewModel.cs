/*
 * Lets the user edit and save proxy settings. ProxyViewModel wraps a ProxyModel, marks itself
 * modified whenever the model raises a property change, and clears that flag after writing the
 * model to the application settings. ProxyModel holds the connection fields and stores the
 * password only as bytes protected for the current Windows user, each time with fresh random
 * entropy.
 */
using SolsaTia.Properties;
using BelviNia.Model;
using BelviNia.Utils;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Input;
using JalleTro;

namespace SolsaTia
{
    /// <summary>
    /// View model for the proxy user interface.
    /// </summary>
    public class ProxyViewModel : ViewModelBase
    {
        private bool _modified;

        public ProxyViewModel(ProxyModel proxy)
        {
            // A null proxy gives an empty model, so Model is never null.
            Model = proxy ?? new ProxyModel();

            // Any model change marks the view model dirty, including replacing the encrypted
            // password or entropy. Only Save clears the flag.
            Model.PropertyChanged += (sender, args) => Modified = true;
            SaveProxyCommand = new RelayCommand(Save, "MW SaveProxy");
        }

        public ICommand SaveProxyCommand { get; }

        public ProxyModel Model { get; }

        public bool Modified
        {
            get => _modified;
            private set => Set(ref _modified, value);
        }

        public void Save()
        {
            Settings.Default.Proxy = Model;
            // ReSharper disable once PossibleInvalidCastException
            Settings.Default.SafeSave();
            // This runs only after SafeSave returns; if SafeSave throws, Modified stays true.
            Modified = false;
        }
    }

    /// <summary>
    ///  Model for the proxy user interface.
    /// </summary>
    public class ProxyModel : ModelBase
    {
        private bool _required;
        private string _address;
        private string _port;
        private string _user;
        private bool _askPassword;
        private byte[] _encryptedPassword;
        private byte[] _passwordEntropy;

        public bool Required
        {
            get => _required;
            set => Set(ref _required, value);
        }

        public string Address
        {
            get => _address;
            set => Set(ref _address, value);
        }

        public string Port
        {
            get => _port;
            set => Set(ref _port, value);
        }

        public string User
        {
            get => _user;
            set => Set(ref _user, value);
        }

        public bool AskPassword
        {
            get => _askPassword;
            set => Set(ref _askPassword, value);
        }

        public byte[] EncryptedPassword
        {
            get => _encryptedPassword;
            set => Set(ref _encryptedPassword, value);
        }

        public byte[] PasswordEntropy
        {
            get => _passwordEntropy;
            set => Set(ref _passwordEntropy, value);
        }

        public string GetDecryptedPassword()
        {
            // When no password is stored, this returns empty text without calling Unprotect.
            if (EncryptedPassword == null)
                return string.Empty;
            // Decryption needs the entropy that SetEncryptedPassword stored and the same Windows
            // user. The bytes are decoded as UTF-8 to match the encoding step.
            var plainBytes = ProtectedData.Unprotect(EncryptedPassword, PasswordEntropy, DataProtectionScope.CurrentUser);
            return Encoding.UTF8.GetString(plainBytes);
        }

        public void SetEncryptedPassword(string plaintext)
        {
            // New 20-byte entropy on every call means the same text encrypts to different bytes
            // each time. It is assigned before EncryptedPassword, and each assignment raises its
            // own change.
            PasswordEntropy = new byte[20];
            using (var rng = new RNGCryptoServiceProvider())
            {
                rng.GetBytes(PasswordEntropy);
            }
            var plainBytes = Encoding.UTF8.GetBytes(plaintext);
            var cypherBytes = ProtectedData.Protect(plainBytes, PasswordEntropy, DataProtectionScope.CurrentUser);

            EncryptedPassword = cypherBytes;
        }
    }
}
