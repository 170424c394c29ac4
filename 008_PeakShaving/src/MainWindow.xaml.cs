/*
 * Sets up the main window of a WPF app that uses the Telerik Office2016 theme, and handles the
 * window's own title bar. The constructor sets the palette colours, then applies the theme, then
 * loads the XAML, then changes app-wide defaults for window style and tooltip duration. Three
 * mouse handlers share one flag so that dragging a maximized window first restores it and then
 * moves it. Closing shuts down the license manager and ignores any error from it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace PeakShaving
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Set when the left button goes down on the title bar of a maximized window, and cleared
        /// on mouse up, on a move without the button, or once the restore is done.
        /// </summary>
        private bool _restoreOnMove;

        public MainWindow()
        {
            // Palette colours are set first so the theme and the controls built by
            // InitializeComponent pick them up.
            InitializeTheme();
            Telerik.Windows.Controls.StyleManager.ApplicationTheme = new Telerik.Windows.Controls.Office2016Theme();
            InitializeComponent();

            // FindResource needs the resources loaded by InitializeComponent, so this must come
            // after it; every Window then uses that style by default.
            FrameworkElement.StyleProperty.OverrideMetadata(typeof(Window),
                new FrameworkPropertyMetadata { DefaultValue = FindResource(typeof(Window)) });

            // Int32.MaxValue milliseconds keeps tooltips open for as long as the mouse stays over
            // them.
            ToolTipService.ShowDurationProperty.OverrideMetadata(
                typeof(DependencyObject), new FrameworkPropertyMetadata(Int32.MaxValue));
        }

        private void Window_OnClosing(object sender, System.ComponentModel.CancelEventArgs args)
        {
            try
            {
                // Errors here are swallowed so that they cannot stop the window from closing; when
                // there is no manager, nothing is called.
                Licensing.License.LicenseManager?.Close();
            }
            catch (Exception)
            {
            }
            args.Cancel = false;
        }


        private void NC_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed)
                return;

            if (e.ClickCount == 2)
            {
                // A double-click toggles the window between normal and maximized.
                WindowState = (WindowState == WindowState.Normal) ? WindowState.Maximized : WindowState.Normal;
            }
            else if (WindowState == WindowState.Normal)
            {
                DragMove();
            }
            else
            {
                // The restore waits until the first move, so a plain click does not un-maximize
                // the window.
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

                var mouse = e.GetPosition(this);             // during dragging (outside), get mouse pos
                // Keeps the cursor at the same relative spot on the narrower restored window: with
                // ActualWidth 1920, mouse.X 960 and a restored width of 800, Left becomes 960 -
                // 0.5 * 800 = 560.
                Left = mouse.X - (mouse.X / ActualWidth * RestoreBounds.Width); // new window pos
                Top = 0;                                     // like normal window top bar

                WindowState = WindowState.Normal;
                // Carries on the drag with the now-normal window while the button is still held.
                DragMove();
            }
        }


        /// <summary>
        /// Fills the shared static Office2016 palette with ARGB hex colours, which affects every
        /// control that uses this theme.
        /// </summary>
        private void InitializeTheme()
        {
            // https://www.telerik.com/forums/how-to-have-an-accent-what-is-an-accent

            Telerik.Windows.Controls.Office2016Palette.Palette.AccentColor = (Color)ColorConverter.ConvertFromString("#FF3394C7");
            Telerik.Windows.Controls.Office2016Palette.Palette.AccentFocusedColor = (Color)ColorConverter.ConvertFromString("#FF3394C7");
            Telerik.Windows.Controls.Office2016Palette.Palette.AccentMouseOverColor = (Color)ColorConverter.ConvertFromString("#FF50ADDE");
            Telerik.Windows.Controls.Office2016Palette.Palette.AccentPressedColor = (Color)ColorConverter.ConvertFromString("#FF3394C7");
            Telerik.Windows.Controls.Office2016Palette.Palette.AlternativeColor = (Color)ColorConverter.ConvertFromString("#FFF9F9F9");
            Telerik.Windows.Controls.Office2016Palette.Palette.BasicColor = (Color)ColorConverter.ConvertFromString("#FF999999");
            Telerik.Windows.Controls.Office2016Palette.Palette.ComplementaryColor = (Color)ColorConverter.ConvertFromString("#993394C7");
            Telerik.Windows.Controls.Office2016Palette.Palette.IconColor = (Color)ColorConverter.ConvertFromString("#FF3394C7");
            Telerik.Windows.Controls.Office2016Palette.Palette.MainColor = (Color)ColorConverter.ConvertFromString("#FFFFFFFF");
            Telerik.Windows.Controls.Office2016Palette.Palette.MarkerColor = (Color)ColorConverter.ConvertFromString("#FF141414");
            Telerik.Windows.Controls.Office2016Palette.Palette.MarkerInvertedColor = (Color)ColorConverter.ConvertFromString("#FFF9F9F9");
            Telerik.Windows.Controls.Office2016Palette.Palette.MouseOverColor = (Color)ColorConverter.ConvertFromString("#FF85BFDD");
            Telerik.Windows.Controls.Office2016Palette.Palette.PressedColor = (Color)ColorConverter.ConvertFromString("#FFAEAEAE");
            Telerik.Windows.Controls.Office2016Palette.Palette.PrimaryColor = (Color)ColorConverter.ConvertFromString("#FFE6E6E6");
            Telerik.Windows.Controls.Office2016Palette.Palette.SelectedColor = (Color)ColorConverter.ConvertFromString("#FF85BFDD");
            Telerik.Windows.Controls.Office2016Palette.Palette.ValidationColor = (Color)ColorConverter.ConvertFromString("#FFDA3E27");
        }
    }
}
