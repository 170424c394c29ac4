/*
 * Code-behind for a page header user control with two dependency properties for its XAML to bind:
 * a VisualBrush icon and a name string. Neither has metadata or a change callback, so both start
 * null.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace RalbeTro.Elegant.Utils
{
    public partial class PageHeader : UserControl
    {
        public PageHeader()
        {
            InitializeComponent();
        }

        public static readonly DependencyProperty HeaderIconProperty = DependencyProperty.Register(
            "HeaderIcon", typeof(VisualBrush), typeof(PageHeader));

        public VisualBrush HeaderIcon
        {
            get { return (VisualBrush) GetValue(HeaderIconProperty); }
            set { SetValue(HeaderIconProperty, value); }
        }

        public static readonly DependencyProperty HeaderNameProperty = DependencyProperty.Register(
            "HeaderName", typeof(string), typeof(PageHeader));

        public string HeaderName
        {
            get { return (string) GetValue(HeaderNameProperty); }
            set { SetValue(HeaderNameProperty, value); }
        }
    }
}
