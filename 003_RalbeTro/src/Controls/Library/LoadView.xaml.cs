/*
 * Code-behind for a user control that only loads its XAML content.
 */
using System.Windows.Controls;

namespace RalbeTro.Controls.Library
{
    public partial class LoadView : UserControl
    {
        public LoadView()
        {
            InitializeComponent();
        }
    }
}
