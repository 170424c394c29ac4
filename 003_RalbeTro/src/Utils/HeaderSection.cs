/*
 * A WPF control with a bindable string Header, whose look comes from a default style keyed to its
 * own type.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalbeTro.Utils
{
    /// <summary>
    ///     Render TextBlock in appropriate header format
    /// </summary>
    public class HeaderSection : Control
    {
        public static DependencyProperty HeaderProperty;

        /// <summary>
        /// Runs once per type. Overriding DefaultStyleKey makes WPF look up a theme style for
        /// HeaderSection rather than for Control.
        /// </summary>
        static HeaderSection()
        {
            HeaderProperty =
                DependencyProperty.Register("Header", typeof(string), typeof(HeaderSection));

            DefaultStyleKeyProperty.OverrideMetadata(typeof(HeaderSection),
                new FrameworkPropertyMetadata(typeof(HeaderSection)));
        }

        /// <summary>
        ///     Text to display
        /// </summary>
        public string Header
        {
            // The wrapper goes through GetValue and SetValue so that bindings and styles set on
            // Header take effect.
            get => (string)GetValue(HeaderProperty);
            set => SetValue(HeaderProperty, value);
        }
    }
}
