/*
 * Generator properties panel whose hyperlinks are handed to AdService with the tag "generator"
 * instead of being followed directly.
 */
using System.Windows.Controls;
using System.Windows.Navigation;
using BelviNia.Services;

namespace RalbeTro.Elegant.Components
{
    /// <summary>
    /// Interaction logic for GeneratorPropertiesView.xaml
    /// </summary>
    public partial class GeneratorPropertiesView : UserControl
    {
        public GeneratorPropertiesView()
        {
            InitializeComponent();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            AdService.HyperlinkRedirect(e.Uri.AbsoluteUri, "generator");
            // Marks the routed event handled so it stops bubbling to outer elements.
            e.Handled = true;
        }
    }
}
