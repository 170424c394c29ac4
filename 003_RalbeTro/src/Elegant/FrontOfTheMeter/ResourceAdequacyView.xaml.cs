/*
 * Code-behind that only loads the resource adequacy markup, nothing else.
 */
using System.Windows.Controls;

namespace RalbeTro.Elegant.FrontOfTheMeter
{
    /// <summary>
    /// Interaction logic for ResourceAdequacyView.xaml
    /// </summary>
    public partial class ResourceAdequacyView : UserControl
    {
        public ResourceAdequacyView()
        {
            InitializeComponent();
        }
    }
}
