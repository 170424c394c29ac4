/*
 * The main window applies the Telerik theme, keeps tooltips open indefinitely, opens a bundled CHM
 * help file for the Help command and closes the license manager on shutdown. The search box (on
 * Enter) and the magnifying glass (on left click) send the typed text to the help file's keyword
 * index when LibraryService reports no cloud connection, or to a web search otherwise, then clear
 * the box. The NC_ handlers let the title area drag, maximize and restore the window, and
 * _restoreOnMove carries state from a press to the next move.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;
using System.IO;
using System.ComponentModel;
using SolsaTia.Licensing;
using Microsoft.ApplicationInsights;
using System.Diagnostics;
using System.Windows.Controls;
using ObvoMex.Model;

namespace SolsaTia
{

    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Built from the application's base directory, so the path does not depend on the current
        /// working directory.
        /// </summary>
        private readonly string _helpfile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Help", "HOMER.chm");
        /// <summary>
        /// Set by a press on a maximized or minimized window, and cleared on release, on a move
        /// without the left button, or after the restore.
        /// </summary>
        private bool _restoreOnMove;

        public MainWindow()
        {
            // Set before InitializeComponent, so the controls built from XAML are created with
            // this theme.
            StyleManager.ApplicationTheme = new Windows7Theme();
            InitializeComponent();
            // Overriding the metadata on DependencyObject gives every element a show duration of
            // Int32.MaxValue milliseconds, so tooltips stay open.
            ToolTipService.ShowDurationProperty.OverrideMetadata(typeof(DependencyObject), new FrameworkPropertyMetadata(Int32.MaxValue));
        }

        void Window_Help_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            System.Windows.Forms.Help.ShowHelp(null, _helpfile);
        }

        private void Window_OnClosing(object sender, CancelEventArgs args)
        {
            try
            {
                // Any exception is swallowed, so a failure here cannot stop the window from
                // closing; when no manager exists, the call is skipped.
                Licensing.License.LicenseManager?.Close();
            }
            catch (Exception)
            {
            }

            args.Cancel = false;
        }

        private void ItemsControlSelector_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            (sender as RadListBox)?.SelectedItems.Clear();
        }

        private void SearchBox_OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }
            TextBox f = sender as TextBox;
            if (f == null)
            {
                return;
            }
            if (LibraryService.Instance.CloudConnected == false)
            {
                System.Windows.Forms.Help.ShowHelp(null, this._helpfile, System.Windows.Forms.HelpNavigator.KeywordIndex, SearchBox.Text);
            }
            else
            {
                // "a b&c" escapes to "a%20b%26c", and the replace turns it into "a+b%26c".
                string searchterm = Uri.EscapeDataString(SearchBox.Text).Replace("%20", "+");
                Process.Start("https://search.example/search?q=" + searchterm);
            }
            f.Text = "";
            // Marking the event handled stops the Enter key from being processed further.
            e.Handled = true;
        }

        private void MagnifyingGlass_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left)
            {
                return;
            }
            if (LibraryService.Instance.CloudConnected == false)
            {
                System.Windows.Forms.Help.ShowHelp(null, this._helpfile, System.Windows.Forms.HelpNavigator.KeywordIndex, SearchBox.Text);
            }
            else
            {
                string searchterm = Uri.EscapeDataString(SearchBox.Text).Replace("%20", "+");
                Process.Start("https://search.example/search?q=" + searchterm);
            }
            SearchBox.Text = "";
            e.Handled = true;
        }


        private void NC_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed)
                return; // Not pressed

            // A plain press on a maximized window does not restore it; the restore waits for the
            // first move while the button is held.
            if (e.ClickCount == 2)
            {
                // DoubleClick
                WindowState = WindowState == WindowState.Normal ? WindowState.Maximized : WindowState.Normal;
            }
            else if (WindowState == WindowState.Normal)
            {
                // Drag
                DragMove();
            }
            else
            {
                // Restore on next mouse move
                _restoreOnMove = true;
            }
        }

        private void NC_MouseUp(object sender, MouseButtonEventArgs e)
        {
            _restoreOnMove = false;
        }

        private void NC_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                _restoreOnMove = false;
            }
            else if (_restoreOnMove)
            {
                _restoreOnMove = false;
                var pos = e.GetPosition(this);
                // Keeps the cursor at the same fraction of the width: ActualWidth 1920, X 960 and
                // restored width 800 give Left = 960 - 0.5*800 = 560.
                Left = pos.X - pos.X / ActualWidth * RestoreBounds.Width;
                Top = 0;
                WindowState = WindowState.Normal;
                DragMove();
            }
        }
    }
}
