/*
 * Holds proxy connection settings (address, port, user and whether to prompt for a password) as
 * change-notifying properties, each setter routing through Set with its property name. The
 * password is never kept as plain text: SetEncryptedPassword encrypts it with Windows DPAPI for
 * the current user, and GetDecryptedPassword reverses that. The random entropy is stored next to
 * the ciphertext, because decryption needs both.
 */
using System.Security.Cryptography;
using System.Text;
using BelviNia.Model;

namespace NorroTra.Proxy
{
    public class ProxyModel : ModelBase
    {
        private bool _required;

        public bool Required
        {
            get => _required;
            set => Set(ref _required, value, "Required");
        }

        private string _address;

        public string Address
        {
            get => _address;
            set => Set(ref _address, value, "Address");
        }

        private string _port;

        public string Port
        {
            get => _port;
            set => Set(ref _port, value, "Port");
        }

        private string _user;

        public string User
        {
            get => _user;
            set => Set(ref _user, value, "User");
        }

        private bool _askPassword;

        public bool AskPassword
        {
            get => _askPassword;
            set => Set(ref _askPassword, value, "AskPassword");
        }

        private byte[] _encryptedPassword;

        public byte[] EncryptedPassword
        {
            get => _encryptedPassword;
            set => Set(ref _encryptedPassword, value, "EncryptedPassword");
        }

        private byte[] _passwordEntropy;
        public byte[] PasswordEntropy
        {
            get => _passwordEntropy;
            set => Set(ref _passwordEntropy, value, "PasswordEntropy");
        }

        /// <summary>
        /// Returns an empty string when no password was stored. Otherwise Unprotect needs the same
        /// PasswordEntropy that was used when encrypting, and must run under the same Windows user
        /// because of CurrentUser scope.
        /// </summary>
        public string GetDecryptedPassword()
        {
            return EncryptedPassword == null
                ? string.Empty
                : Encoding.UTF8.GetString(ProtectedData.Unprotect(EncryptedPassword, PasswordEntropy,
                    DataProtectionScope.CurrentUser));
        }

        public void SetEncryptedPassword(string plaintext)
        {
            // Fresh 20-byte entropy is made on each call, so saving the same password twice gives
            // different ciphertext.
            PasswordEntropy = new byte[20];
            using (var random = new RNGCryptoServiceProvider())
                random.GetBytes(PasswordEntropy);

            // Both the entropy and the ciphertext must be saved together.
            EncryptedPassword = ProtectedData.Protect(Encoding.UTF8.GetBytes(plaintext), PasswordEntropy,
                DataProtectionScope.CurrentUser);
        }
    }
}
