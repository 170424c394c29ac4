#region Using

using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

#endregion

namespace TariffBuilder
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App
    {
        #region //Fields

        private MainWindow _win;
        private bool _requestClose;

        #endregion

        #region Events

        /// <summary>
        /// Event handler for when the application starts
        /// </summary>
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // Create the startup window
            _win = new MainWindow();

            // Get the ViewModel to which 
            // the main window binds.
            var mvm = _win.DataContext as MainWindowViewModel;
            // The window must bind to a MainWindowViewModel, since every command and close check
            // uses it.
            if (mvm == null) throw new ApplicationException("Startup failed!");

            // When the ViewModel asks to be closed, 
            // close the window.
            _win.Closing += OnClosing;
            mvm.RequestClose += (o, args) =>
                                {
                                    // Once a close is under way, further RequestClose calls do
                                    // nothing.
                                    if (_requestClose == true) return;
                                    _requestClose = true;
                                    // Close only a shown window.
                                    if (_win.Visibility == Visibility.Visible) _win.Close();
                                };

            _win.CommandBindings.Add(new CommandBinding(AppCommand.Exit,
                                                        (s, ev) =>
                                                        {
                                                            ev.Handled = true;
                                                            mvm.ExitExecuted();
                                                        }));

            _win.CommandBindings.Add(new CommandBinding(AppCommand.Save,
                                                        (s, ev) =>
                                                        {
                                                            ev.Handled = true;
                                                            mvm.SaveCommand.Execute(null);
                                                        }));

            // Show the window
            _win.Show();
        }

        /// <summary>
        /// Fires when the application session is ending.
        /// Canceling prevents the app from exiting.
        /// </summary>
        private void App_OnSessionEnding(object sender, SessionEndingCancelEventArgs e)
        {
            e.Cancel = OnSessionEnding();
        }

        /// <summary>
        /// Fires when the window is closing.
        /// Canceling prevents the window from being closed.
        /// </summary>
        private void OnClosing(object sender, CancelEventArgs e)
        {
            e.Cancel = OnSessionEnding();
        }

        /// <summary>
        /// When the session is ending or application is closing
        /// </summary>
        private bool OnSessionEnding()
        {
            var viewModel = _win?.DataContext as MainWindowViewModel;
            // Without a view model there is nothing to check, so closing goes ahead.
            if (viewModel == null) return false;
            // Set before ExitExecuted so that a RequestClose raised from inside it hits the guard
            // and does not call Close again while the window is already closing.
            _requestClose = true;
            if (viewModel.ReadyToExit == false) viewModel.ExitExecuted();
            // True means the view model is still not ready after being asked to exit, so the
            // caller cancels the close or the session end.
            var cancel = viewModel.ReadyToExit == false;
            // A cancelled close lets a later RequestClose close the window again.
            if (cancel) _requestClose = false;
            return cancel;
        }

        #endregion //Events
    }
}
