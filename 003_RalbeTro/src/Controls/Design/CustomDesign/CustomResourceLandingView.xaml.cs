/*
 * Code-behind for a XAML user control; its constructor only loads the markup's content.
 */
using System.Windows.Controls;

namespace RalbeTro.Controls.Design.CustomDesign
{
    public partial class CustomResourceLandingView : UserControl
    {
        public CustomResourceLandingView()
        {
            InitializeComponent();
        }
    }
}
