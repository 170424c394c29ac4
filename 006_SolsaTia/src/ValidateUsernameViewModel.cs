/*
 * Backs a dialog that checks an entered user name with ValidationService. The verify command shows
 * a progress message, awaits the check, then sets Verified and closes the window passed as the
 * command parameter on success. The cancel command only closes the window.
 */
using RalbeTro.Controls;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using BelviNia.Services;
using JalleTro;

namespace SolsaTia
{
    internal class ValidateUsernameViewModel : ControlsViewModel
    {
        private readonly ValidationService _validator;

        private string _username;
        private bool _verfied;
        private string _message;

        public ValidateUsernameViewModel()
        {
            // The command parameter is cast, so each command must be bound with its window as the
            // parameter or the cast throws.
            VerifyCommand = new RelayCommand(o => Verify((ValidateUsernameWindow)o), "VUN Verify");
            CancelCommand = new RelayCommand(o => Cancel((Window)o), "VUN Cancel");
            Verified = false;
            _validator = new ValidationService();
        }

        public ICommand VerifyCommand { get; set; }

        public ICommand CancelCommand { get; set; }

        public string Username
        {
            get => _username;
            set
            {
                // Setters return early on an equal value, so no change notification fires without
                // a real change.
                if (_username == value)
                    return;
                _username = value;
                RaisePropertyChanged(nameof(Username));
            }
        }

        public bool Verified
        {
            get => _verfied;
            set
            {
                if (_verfied == value)
                    return;
                _verfied = value;
                RaisePropertyChanged(nameof(Verified));
            }
        }

        public string Message
        {
            get => _message;
            set
            {
                if (_message == value)
                    return;
                _message = value;
                RaisePropertyChanged(nameof(Message));
            }
        }

        private async void Verify(ValidateUsernameWindow window)
        {
            Message = "Checking with BRINOTIA Energy...";
            try
            {
                if (await _validator.VerifyUser(Username, ""))
                {
                    // Verified is set before Close, so code that reads it once the window has
                    // closed sees true.
                    Verified = true;
                    window.Close();
                    return;
                }
            }
            catch (Exception ex)
            {
                // A thrown check is only traced. It then falls through to the same failure message
                // as a false result.
                Trace.WriteLine("Verify exception: " + ex.Message);
            }
            Message = "Could not verify your user name and password with BRINOTIA Energy. Please try again or create a user profile at www.galdano.com";
        }

        private void Cancel(Window window)
        {
            window.Close();
        }
    }
}
