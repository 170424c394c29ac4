// Stands in for Telerik UI for WPF (commercial, not served here): application theme, the Office2016 palette
// and the automation switch, as the programs' start code sets them.
using System;
using System.Windows;
using System.Windows.Media;

namespace Telerik.Windows.Controls
{
    /// <summary>A theme: the resources it merges into the application when it becomes the application theme.</summary>
    public abstract class Theme
    {
        /// <summary>Implicit styles of this theme; the Window style makes windows take the theme's colours.</summary>
        internal abstract ResourceDictionary CreateResources();
    }

    /// <summary>The Office2016 theme: windows in the colours of <see cref="Office2016Palette"/>.</summary>
    public class Office2016Theme : Theme
    {
        internal override ResourceDictionary CreateResources()
        {
            var resources = new ResourceDictionary();
            var window = new Style(typeof(Window));
            window.Setters.Add(new Setter(System.Windows.Controls.Control.BackgroundProperty, new DynamicResourceExtension(Office2016Palette.MainBrushKey)));
            window.Setters.Add(new Setter(System.Windows.Controls.Control.ForegroundProperty, new DynamicResourceExtension(Office2016Palette.MarkerBrushKey)));
            resources[typeof(Window)] = window;
            Office2016Palette.Palette.WriteBrushes(resources);
            Office2016Palette.Palette.Target = resources;
            return resources;
        }
    }

    /// <summary>The Windows7 theme: windows in the system's window colours.</summary>
    public class Windows7Theme : Theme
    {
        internal override ResourceDictionary CreateResources()
        {
            var resources = new ResourceDictionary();
            var window = new Style(typeof(Window));
            window.Setters.Add(new Setter(System.Windows.Controls.Control.BackgroundProperty, SystemColors.WindowBrush));
            window.Setters.Add(new Setter(System.Windows.Controls.Control.ForegroundProperty, SystemColors.WindowTextBrush));
            resources[typeof(Window)] = window;
            return resources;
        }
    }

    /// <summary>Holds the application theme; setting it merges the theme's resources into the application's.</summary>
    public static class StyleManager
    {
        private static Theme _applicationTheme;
        private static ResourceDictionary _merged;

        public static Theme ApplicationTheme
        {
            get => _applicationTheme;
            set
            {
                _applicationTheme = value;
                var app = Application.Current;
                if (app == null) return;
                if (_merged != null) app.Resources.MergedDictionaries.Remove(_merged);
                _merged = value?.CreateResources();
                if (_merged != null) app.Resources.MergedDictionaries.Add(_merged);
            }
        }
    }

    /// <summary>The colours of the Office2016 theme. Changing one updates the brush the theme's styles use.</summary>
    public class Office2016Palette
    {
        internal static readonly object MainBrushKey = new ComponentResourceKey(typeof(Office2016Palette), "MainBrush");
        internal static readonly object MarkerBrushKey = new ComponentResourceKey(typeof(Office2016Palette), "MarkerBrush");

        public static Office2016Palette Palette { get; } = new Office2016Palette();

        internal ResourceDictionary Target { get; set; }

        private Color _mainColor = Colors.White;
        private Color _markerColor = Colors.Black;

        public Color AccentColor { get; set; }
        public Color AccentFocusedColor { get; set; }
        public Color AccentMouseOverColor { get; set; }
        public Color AccentPressedColor { get; set; }
        public Color AlternativeColor { get; set; }
        public Color BasicColor { get; set; }
        public Color ComplementaryColor { get; set; }
        public Color IconColor { get; set; }
        public Color MarkerInvertedColor { get; set; }
        public Color MouseOverColor { get; set; }
        public Color PressedColor { get; set; }
        public Color PrimaryColor { get; set; }
        public Color SelectedColor { get; set; }
        public Color ValidationColor { get; set; }

        public Color MainColor
        {
            get => _mainColor;
            set { _mainColor = value; WriteBrushes(Target); }
        }

        public Color MarkerColor
        {
            get => _markerColor;
            set { _markerColor = value; WriteBrushes(Target); }
        }

        internal void WriteBrushes(ResourceDictionary resources)
        {
            if (resources == null) return;
            resources[MainBrushKey] = new SolidColorBrush(_mainColor);
            resources[MarkerBrushKey] = new SolidColorBrush(_markerColor);
        }
    }
}

namespace Telerik.Windows.Automation.Peers
{
    public enum AutomationMode
    {
        Disabled,
    }

    /// <summary>Whether the controls expose UI automation peers; this stand-in's controls use WPF's own peers.</summary>
    public static class AutomationManager
    {
        public static AutomationMode AutomationMode { get; set; }
    }
}
