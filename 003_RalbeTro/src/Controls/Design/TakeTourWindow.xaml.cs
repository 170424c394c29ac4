using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Forms;
using System.Windows.Input;
using RalbeTro.Utils;
using BelviNia.Model;
using Help = System.Windows.Forms.Help;
using HelpNavigator = System.Windows.Forms.HelpNavigator;
using MessageBox = System.Windows.MessageBox;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;
using Path = System.IO.Path;

namespace RalbeTro.Controls.Design
{
    /// <summary>
    /// Interaction logic for TakeTourWindow.xaml
    /// </summary>
    public partial class TakeTourWindow
    {
        /// <summary>
        /// The window controls the movement between the different pages, starting on page 0. 
        /// This variable stores the index of the current page.
        /// </summary>
        private int _pageNumber = 0;
        /// <summary>
        /// Kept so UpdateState can hide the previous page and fall back to it on an invalid step.
        /// </summary>
        private int _oldPageNumber = 0;
        /// <summary>
        /// The help file is looked up next to the application binaries.
        /// </summary>
        private readonly string _helpfile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Help", "BRINOTIA.chm");

        public TakeTourWindow()
        {
            InitializeComponent();
            UpdateState();

            /* Track event */
            StaticBrinotiaBase.TelemetryClient.TrackEvent("StartTour");
        }

        /// <summary>
        /// The property that stores the index of the current page.
        /// </summary>
        public int PageNumber => _pageNumber;

        /// <summary>
        /// Increments the current page number of the help page.
        /// </summary>
        public void IncrementPageCommand(object sender, RoutedEventArgs e)
        {
            _oldPageNumber = _pageNumber;
            _pageNumber++;  // go to next page
            UpdateState();  // update the page we are looking at
        }

        /// <summary>
        /// Decrements the current page number of the help page.
        /// </summary>
        public void DecrementPageCommand(object sender, RoutedEventArgs e)
        {
            _oldPageNumber = _pageNumber;
            _pageNumber--;
            UpdateState();
        }

        /// <summary>
        /// Updates the state of the page
        /// </summary>
        private void UpdateState()
        {
            /* 
             * Reset the visibilities of the pages again to close the old page and open the new page.
             */
            var oldPage = FindName($"Page{_oldPageNumber}") as StackPanel;
            // Pages are found by name "Page" plus number, so numbering in XAML must be contiguous
            // from Page0.
            var newPage = FindName($"Page{_pageNumber}") as StackPanel;

            /* If the new page that we are seeking is invalid, then return to the old page. */
            if (newPage == null)
            {
                // Stepping past either end restores the previous number and changes nothing on
                // screen.
                _pageNumber = _oldPageNumber;
                return;
            }

            // On first call both indices are 0, so Page0 is collapsed and then shown again.
            oldPage.Visibility = Visibility.Collapsed;
            newPage.Visibility = Visibility.Visible;

            /* Update the enabled behavior of the buttons on the bottom of the window */
            PrevButton.IsEnabled = PrevButtonEnabled;
            PrevButton.Opacity = PrevButtonEnabled ? 1 : 0.5;

            NextButton.IsEnabled = NextButtonEnabled;
            NextButton.Opacity = NextButton.IsEnabled ? 1 : 0.5;

            // Exit only appears on the last page, where Next is disabled.
            ExitButton.Visibility = NextButton.IsEnabled ? Visibility.Hidden : Visibility.Visible;

            /* Track event */
            if (!NextButton.IsEnabled) StaticBrinotiaBase.TelemetryClient.TrackEvent("EndTour");

            /* Update the page number display at the bottom of the window */
            Pagenum.Text = $"Step {_pageNumber}";
        }

        /// <summary>
        /// If the user clicks on the hyperlink, then it should show them the specific help page.
        /// </summary>
        /// <param name="sender">the documents object making the call</param>
        /// <param name="e">mouse event arguments. This is not used.</param>
        private void OnHyperlinkClicked(object sender, MouseEventArgs e)
        {
            var link = (Hyperlink)sender;
            // Absolute links open in the browser; relative ones are keywords into the help file
            // index.
            if (link.NavigateUri.IsAbsoluteUri)
                Browser.Launch(link.NavigateUri.ToString());
            else
                Help.ShowHelp(null, _helpfile, HelpNavigator.KeywordIndex, link.NavigateUri.OriginalString);
            // Marks the click handled so it does not also trigger default hyperlink navigation.
            e.Handled = true;
        }

        /// <summary>
        /// Closes the window
        /// </summary>
        public void ExitTutorialCommand(object sender, RoutedEventArgs a)
        {
            Close();
        }

        /// <summary>
        /// Returns whether the next page is valid according to the window state.
        /// </summary>
        public bool NextButtonEnabled => FindName($"Page{_pageNumber + 1}") is StackPanel;

        /// <summary>
        /// Returns whether the previous page is valid according to the window state.
        /// </summary>
        public bool PrevButtonEnabled => FindName($"Page{_pageNumber - 1}") is StackPanel;
    }
}
