/*
 * Sets up the front-of-meter user control. Its constructor writes fixed colours into the shared
 * Telerik Office2016 palette, makes Office2016 the Telerik theme for the whole application, and
 * builds the XAML content. It then registers two process-wide metadata overrides: the default
 * Window style and the tool tip show duration. The palette, the application theme and both
 * overrides are global state, and GridView's constructor writes the same palette values and theme.
 * Swallowing ArgumentException lets a repeated override registration pass without failing the
 * constructor.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace NorroTra
{
    /// <summary>
    ///     Interaction logic for FrontOfTheMeterView.xaml
    /// </summary>
    public partial class FrontOfTheMeterView : UserControl
    {
        /// <summary>
        ///     Initializes the front of meter component.
        /// </summary>
        public FrontOfTheMeterView()
        {
            // The palette is filled before the theme is assigned and before InitializeComponent,
            // so the controls built from the XAML are created with these colours already in place.
            InitializeTheme();
            // ApplicationTheme is a static StyleManager setting, so assigning it here changes the
            // theme for every Telerik control in the application, not only this view; GridView
            // assigns the same theme.
            StyleManager.ApplicationTheme = new Office2016Theme();

            // Runs after the palette and theme are set; an exception from loading the XAML leaves
            // the constructor before either metadata override is attempted.
            InitializeComponent();

            // FindResource needs the resources merged by InitializeComponent, so this line cannot
            // move above it. OverrideMetadata on a type may be called only once per process, so
            // when a second instance of this view, or GridView, which makes the same call, has
            // already done it, the call is skipped.
            try { StyleProperty.OverrideMetadata(typeof(Window), new FrameworkPropertyMetadata(FindResource(typeof(Window)))); }
            catch (System.ArgumentException) { }

            // Keep tool tips open as long as possible
            try { ToolTipService.ShowDurationProperty.OverrideMetadata(typeof(DependencyObject), new FrameworkPropertyMetadata(int.MaxValue)); }
            catch (System.ArgumentException) { }
        }

        /// <summary>
        ///     Sets the theme.
        /// </summary>
        private void InitializeTheme()
        {
            // Each colour string is in #AARRGGBB form, parsed by ColorConverter into an object and
            // cast to Color; a malformed string would throw here, before InitializeComponent runs.
            Telerik.Windows.Controls.Office2016Palette.Palette.AccentColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF3394C7");
            Telerik.Windows.Controls.Office2016Palette.Palette.AccentFocusedColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF3394C7");
            Telerik.Windows.Controls.Office2016Palette.Palette.AccentMouseOverColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF50ADDE");
            Telerik.Windows.Controls.Office2016Palette.Palette.AccentPressedColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF3394C7");
            Telerik.Windows.Controls.Office2016Palette.Palette.AlternativeColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFF9F9F9");
            Telerik.Windows.Controls.Office2016Palette.Palette.BasicColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF999999");
            // This is the only entry whose alpha byte is below FF, so this colour is drawn partly
            // transparent.
            Telerik.Windows.Controls.Office2016Palette.Palette.ComplementaryColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#993394C7");
            Telerik.Windows.Controls.Office2016Palette.Palette.IconColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF3394C7");
            Telerik.Windows.Controls.Office2016Palette.Palette.MainColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFFFFFFF");
            Telerik.Windows.Controls.Office2016Palette.Palette.MarkerColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF141414");
            Telerik.Windows.Controls.Office2016Palette.Palette.MarkerInvertedColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFF9F9F9");
            Telerik.Windows.Controls.Office2016Palette.Palette.MouseOverColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFC5C5C5");
            Telerik.Windows.Controls.Office2016Palette.Palette.PressedColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFAEAEAE");
            Telerik.Windows.Controls.Office2016Palette.Palette.PrimaryColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFE6E6E6");
            Telerik.Windows.Controls.Office2016Palette.Palette.SelectedColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF999999");
            // Palette is one static instance shared by every view, and GridView.InitializeTheme
            // writes this same list of values. Changing a colour here alone would make the two
            // views write different values, and the last view constructed would decide the colour.
            Telerik.Windows.Controls.Office2016Palette.Palette.ValidationColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFDA3E27");
        }
    }
}
