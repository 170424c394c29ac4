/*
 * Code-behind for a header user control exposing three dependency properties for its XAML: a
 * VisualBrush icon, a display name, and a string used as an add command's parameter. None is
 * registered with metadata, so each starts at its type default, null, and none has a change
 * callback.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace RalbeTro.Elegant.Utils
{
    public partial class MultiPageHeader : UserControl
    {
        public MultiPageHeader()
        {
            InitializeComponent();
        }

        public static readonly DependencyProperty HeaderIconProperty = DependencyProperty.Register(
            "HeaderIcon", typeof(VisualBrush), typeof(MultiPageHeader));

        public VisualBrush HeaderIcon
        {
            get { return (VisualBrush) GetValue(HeaderIconProperty); }
            set { SetValue(HeaderIconProperty, value); }
        }

        public static readonly DependencyProperty HeaderNameProperty = DependencyProperty.Register(
            "HeaderName", typeof(string), typeof(MultiPageHeader));

        public string HeaderName
        {
            get { return (string) GetValue(HeaderNameProperty); }
            set { SetValue(HeaderNameProperty, value); }
        }

        /// <summary>
        /// Stored only; this class never reads it.
        /// </summary>
        public static readonly DependencyProperty AddCommandParameterProperty = DependencyProperty.Register(
            "AddCommandParameter", typeof(string), typeof(MultiPageHeader));

        public string AddCommandParameter
        {
            get { return (string)GetValue(AddCommandParameterProperty); }
            set { SetValue(AddCommandParameterProperty, value); }
        }
    }
}
