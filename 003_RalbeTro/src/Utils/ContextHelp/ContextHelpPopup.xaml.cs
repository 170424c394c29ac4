using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace RalbeTro.Utils.ContextHelp
{
    using BelviNia.Model;

    /// <summary>
    /// Interaction logic for ContextHelpPopup.xaml
    /// </summary>
    public partial class ContextHelpPopup
    {
        /// <summary>
        /// The help content property.
        /// </summary>
        public static readonly DependencyProperty HelpContentProperty =
            DependencyProperty.Register("HelpContent", typeof(string), typeof(ContextHelpPopup), new PropertyMetadata(null));

        /// <summary>
        /// The help URL property.
        /// </summary>
        public static readonly DependencyProperty HelpUrlProperty =
            DependencyProperty.Register("HelpUrl", typeof(string), typeof(ContextHelpPopup), new PropertyMetadata(null));

        /// <summary>
        /// The help local keyword property.
        /// </summary>
        public static readonly DependencyProperty LocalHelpKeywordProperty =
            DependencyProperty.Register("LocalHelpKeyword", typeof(string), typeof(ContextHelpPopup), new PropertyMetadata(null));

        /// <summary>
        /// Initializes a new instance of the <see cref="ContextHelpPopup"/> class.
        /// </summary>
        public ContextHelpPopup()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Only horizontal drag is applied, and vertical movement is ignored. The offset builds up
        /// from the placement relative to the help button and is never reset on reopen.
        /// </summary>
        private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            this.HorizontalOffset += e.HorizontalChange;
        }

        /// <summary>
        /// Gets or sets the help content.
        /// </summary>
        public string HelpContent
        {
            get
            {
                return (string)this.GetValue(HelpContentProperty);
            }

            set
            {
                this.SetValue(HelpContentProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the help URL.
        /// </summary>
        public string HelpUrl
        {
            get
            {
                return (string)this.GetValue(HelpUrlProperty);
            }

            set
            {
                this.SetValue(HelpUrlProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the local help keyword.
        /// </summary>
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

        /// <summary>
        /// The popup is declared inside the ContextHelpButton. Marking the click handled keeps it
        /// from bubbling to the button's handler, which would open the popup again.
        /// </summary>
        private void CloseButton_OnClick(object sender, RoutedEventArgs e)
        {
            this.IsOpen = false;
            e.Handled = true;
        }

        /// <summary>
        /// Uses only the bound LocalHelpKeyword with no PopupText fallback, so offline lookup may
        /// get a null keyword. The popup closes after the topic is opened.
        /// </summary>
        private void Hyperlink_OnClick(object sender, RoutedEventArgs e)
        {
            HelpUtils.OpenHelpTopic(HelpUrl, LocalHelpKeyword);
            this.IsOpen = false;
            e.Handled = true;
        }
    }
}
