/*
 * Code-behind for a WPF user control. It exposes a bindable ShowProductImage flag that is false
 * unless set, and it sends hyperlink navigation requests from its markup to AdService with the
 * "storage" tag.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using BelviNia.Services;

namespace RalbeTro.Controls.Design.StorageDesign.Properties
{
    public partial class PropertiesView : UserControl
    {
        public static readonly DependencyProperty ShowProductImageProperty =
            DependencyProperty.Register("ShowProductImage", typeof(bool), typeof(PropertiesView), new PropertyMetadata(false));

        #region Visual Properties

        public bool ShowProductImage
        {
            get => (bool)GetValue(ShowProductImageProperty);
            set => SetValue(ShowProductImageProperty, value);
        }

        #endregion

        public PropertiesView()
        {
            InitializeComponent();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            AdService.HyperlinkRedirect(e.Uri.AbsoluteUri, "storage");
            // Marking the routed event handled stops it from bubbling to other handlers after the
            // redirect.
            e.Handled = true;
        }
    }
}
