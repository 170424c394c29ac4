/*
 * Sets up the grid user control with the same start-up sequence as FrontOfTheMeterView: it fills
 * the shared Office2016 palette, sets the application-wide Telerik theme, builds the XAML content,
 * and then tries the two process-wide metadata overrides. Because the palette, the theme and the
 * overrides are global, constructing either view changes the look of both. Any edit to the colours
 * or overrides here has to be mirrored in the other view to keep them consistent.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace NorroTra
{
    /// <summary>
    ///     Interaction logic for GridView.xaml
    /// </summary>
    public partial class GridView : UserControl
    {
        /// <summary>
        ///     Initializes the grid.
        /// </summary>
        public GridView()
        {
            // Palette values must be in place before the theme is set and before
            // InitializeComponent creates the controls that read them.
            InitializeTheme();
            // This is a static, application-wide assignment; it repeats the one made by
            // FrontOfTheMeterView, so the order in which the two views are built does not change
            // which theme is active.
            StyleManager.ApplicationTheme = new Office2016Theme();

            // This must run before the FindResource call below, since that lookup relies on
            // resources this call loads.
            InitializeComponent();

            // Registers the same metadata override as FrontOfTheMeterView; WPF allows only one
            // override per type, so a registration already made by either view is kept.
            try
            {
                // If the key is missing from the resources, FindResource throws a
                // resource-not-found exception rather than ArgumentException, so that failure is
                // not swallowed and leaves the constructor.
                StyleProperty.OverrideMetadata(typeof(Window), new FrameworkPropertyMetadata(FindResource(typeof(Window))));
            }
            catch (System.ArgumentException)
            {
            }

            // Keep tool tips open as long as possible
            try
            {
                // Overriding on DependencyObject makes int.MaxValue milliseconds, about 24.9 days,
                // the default show duration for element types that do not override it themselves;
                // only the first such registration in the process takes effect.
                ToolTipService.ShowDurationProperty.OverrideMetadata(typeof(DependencyObject), new FrameworkPropertyMetadata(int.MaxValue));
            }
            catch (System.ArgumentException)
            {
            }
        }

        /// <summary>
        ///     Sets the theme.
        /// </summary>
        private void InitializeTheme()
        {
            // Colours are #AARRGGBB strings turned into Color values by ColorConverter; this list
            // matches FrontOfTheMeterView.InitializeTheme entry for entry.
            Telerik.Windows.Controls.Office2016Palette.Palette.AccentColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF3394C7");
            Telerik.Windows.Controls.Office2016Palette.Palette.AccentFocusedColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF3394C7");
            Telerik.Windows.Controls.Office2016Palette.Palette.AccentMouseOverColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF50ADDE");
            Telerik.Windows.Controls.Office2016Palette.Palette.AccentPressedColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF3394C7");
            Telerik.Windows.Controls.Office2016Palette.Palette.AlternativeColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFF9F9F9");
            Telerik.Windows.Controls.Office2016Palette.Palette.BasicColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF999999");
            Telerik.Windows.Controls.Office2016Palette.Palette.ComplementaryColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#993394C7");
            Telerik.Windows.Controls.Office2016Palette.Palette.IconColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF3394C7");
            Telerik.Windows.Controls.Office2016Palette.Palette.MainColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFFFFFFF");
            Telerik.Windows.Controls.Office2016Palette.Palette.MarkerColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF141414");
            Telerik.Windows.Controls.Office2016Palette.Palette.MarkerInvertedColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFF9F9F9");
            Telerik.Windows.Controls.Office2016Palette.Palette.MouseOverColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFC5C5C5");
            Telerik.Windows.Controls.Office2016Palette.Palette.PressedColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFAEAEAE");
            Telerik.Windows.Controls.Office2016Palette.Palette.PrimaryColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFE6E6E6");
            Telerik.Windows.Controls.Office2016Palette.Palette.SelectedColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF999999");
            // Whichever view is constructed last leaves its values in the static palette, so the
            // two lists must stay identical for a consistent look.
            Telerik.Windows.Controls.Office2016Palette.Palette.ValidationColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFDA3E27");
        }
    }
}
