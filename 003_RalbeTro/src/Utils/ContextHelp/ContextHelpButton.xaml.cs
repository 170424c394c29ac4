/*
 * A help button that decides on each click how to show context help, after logging a telemetry
 * event. It opens its ContextHelpPopup with text looked up under ResourceKey in the help
 * resources, or opens it with PopupText when ShowPopup is set. Otherwise it passes Url and a
 * keyword to HelpUtils.OpenHelpTopic. The dependency properties only hold these values for the
 * click handler, so they can be set from XAML or bindings.
 */
using System.Windows;

namespace RalbeTro.Utils.ContextHelp
{
    using RalbeTro.Properties;
    using BelviNia.Model;

    /// <summary>
    /// Interaction logic for ContextHelpButton.xaml
    /// </summary>
    public partial class ContextHelpButton
    {
        /// <summary>
        /// The show popup property.
        /// </summary>
        public static readonly DependencyProperty ShowPopupProperty =
            DependencyProperty.Register("ShowPopup", typeof(bool), typeof(ContextHelpButton), new PropertyMetadata(false));

        /// <summary>
        /// The popup text property.
        /// </summary>
        public static readonly DependencyProperty PopupTextProperty =
            DependencyProperty.Register("PopupText", typeof(string), typeof(ContextHelpButton), new PropertyMetadata(null));

        /// <summary>
        /// The URL property.
        /// </summary>
        public static readonly DependencyProperty UrlProperty =
            DependencyProperty.Register("Url", typeof(string), typeof(ContextHelpButton), new PropertyMetadata(null));

        /// <summary>
        /// The resource key property.
        /// </summary>
        public static readonly DependencyProperty ResourceKeyProperty =
            DependencyProperty.Register("ResourceKey", typeof(string), typeof(ContextHelpButton), new PropertyMetadata(null));

        /// <summary>
        /// The local help keyword property.
        /// </summary>
        public static readonly DependencyProperty LocalHelpKeywordProperty =
            DependencyProperty.Register("LocalHelpKeyword", typeof(string), typeof(ContextHelpButton), new PropertyMetadata(null));

        public ContextHelpButton()
        {
            // This builds the XAML elements, including the ContextHelpPopup that the click handler
            // fills and opens.
            this.InitializeComponent();
        }

        public bool ShowPopup
        {
            get
            {
                return (bool)this.GetValue(ShowPopupProperty);
            }

            set
            {
                this.SetValue(ShowPopupProperty, value);
            }
        }

        public string PopupText
        {
            get
            {
                return (string)this.GetValue(PopupTextProperty);
            }

            set
            {
                this.SetValue(PopupTextProperty, value);
            }
        }

        public string Url
        {
            get
            {
                return (string)this.GetValue(UrlProperty);
            }

            set
            {
                this.SetValue(UrlProperty, value);
            }
        }

        public string ResourceKey
        {
            get
            {
                return (string)this.GetValue(ResourceKeyProperty);
            }

            set
            {
                this.SetValue(ResourceKeyProperty, value);
            }
        }

        public string LocalHelpKeyword
        {
            get
            {
                return (string)this.GetValue(LocalHelpKeywordProperty);
            }

            set
            {
                this.SetValue(LocalHelpKeywordProperty, value);
            }
        }

        private void ContextHelpButton_OnClick(object sender, RoutedEventArgs e)
        {
            // The handler stops unless the sender is a ContextHelpButton, so it must be attached
            // to the button's own click event.
            var contextHelpButton = sender as ContextHelpButton;
            if (contextHelpButton == null)
            {
                return;
            }

            // The event is logged before any branch runs, so every click is recorded whichever way
            // help is then shown.
            StaticHomerBase.TelemetryClient.TrackEvent(
                "ContextHelp",
                new System.Collections.Generic.Dictionary<string, string>()
                { { "Text", PopupText },
                    {"Url", Url } });

            // A set ResourceKey takes priority over ShowPopup, even when ShowPopup is true.
            if (ResourceKey != null)
            {
                // Any exception from the lookup is swallowed and the popup still opens.
                // HelpContent then keeps whatever it held before. A key with no resource gives
                // null content.
                try
                {
                    contextHelpButton.ContextHelpPopup.HelpContent = ContextHelpResources.ResourceManager.GetString(ResourceKey);
                }
                catch
                {
                    // ignored
                }

                contextHelpButton.ContextHelpPopup.IsOpen = true;
            }
            else if (ShowPopup)
            {
                contextHelpButton.ContextHelpPopup.HelpContent = PopupText;
                contextHelpButton.ContextHelpPopup.IsOpen = true;
            }
            else
            {
                // Neither a key nor ShowPopup is set, so the keyword falls back to PopupText. For
                // example, a null LocalHelpKeyword with PopupText "Battery" searches for
                // "Battery".
                HelpUtils.OpenHelpTopic(contextHelpButton.Url, LocalHelpKeyword ?? PopupText);
            }

            // Marking the event handled stops it from routing on to parent elements.
            e.Handled = true;
        }
    }
}
