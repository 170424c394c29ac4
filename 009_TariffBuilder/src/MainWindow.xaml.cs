/*
 * Sets up the main window's look. It fills the Telerik Office2016 palette with fixed colours,
 * makes Office2016 the application theme and builds the XAML content. It then makes the window's
 * implicit style the default Style of the Window type and lengthens the tooltip duration. The
 * palette and theme are set before InitializeComponent creates the controls that use them.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace TariffBuilder
{
    /// <summary>
    ///     Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow
    {
        public MainWindow()
        {
            InitializeTheme();

            StyleManager.ApplicationTheme = new Office2016Theme();

            InitializeComponent();

            // FindResource looks up the resource keyed by the Window type and throws if none is
            // found. It runs after InitializeComponent so the window's own resources are loaded.
            // Overriding the metadata makes that style the default for Window instances that set
            // no Style themselves.
            StyleProperty.OverrideMetadata(typeof(Window),
                new FrameworkPropertyMetadata { DefaultValue = FindResource(typeof(Window)) });

            // ShowDuration is in milliseconds, so this sets the window's tooltip duration to
            // 1,000,000 ms, roughly 16.7 minutes.
            ToolTipService.SetShowDuration(this, 1000000);
        }

        /// <summary>
        /// Each value is an ARGB hex string that ColorConverter turns into a Color. A malformed
        /// string would make ConvertFromString throw and stop the constructor.
        /// </summary>
        private void InitializeTheme()
        {
            Office2016Palette.Palette.AccentColor =
                (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF3394C7");
            Office2016Palette.Palette.AccentFocusedColor =
                (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF3394C7");
            Office2016Palette.Palette.AccentMouseOverColor =
                (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF50ADDE");
            Office2016Palette.Palette.AccentPressedColor =
                (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF3394C7");
            Office2016Palette.Palette.AlternativeColor =
                (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFF9F9F9");
            Office2016Palette.Palette.BasicColor =
                (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF999999");
            Office2016Palette.Palette.ComplementaryColor =
                (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#993394C7");
            Office2016Palette.Palette.IconColor =
                (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF3394C7");
            Office2016Palette.Palette.MainColor =
                (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFFFFFFF");
            Office2016Palette.Palette.MarkerColor =
                (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF141414");
            Office2016Palette.Palette.MarkerInvertedColor =
                (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFF9F9F9");
            Office2016Palette.Palette.MouseOverColor =
                (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFC5C5C5");
            Office2016Palette.Palette.PressedColor =
                (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFAEAEAE");
            Office2016Palette.Palette.PrimaryColor =
                (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFE6E6E6");
            Office2016Palette.Palette.SelectedColor =
                (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF999999");
            Office2016Palette.Palette.ValidationColor =
                (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFDA3E27");
        }
    }
}
