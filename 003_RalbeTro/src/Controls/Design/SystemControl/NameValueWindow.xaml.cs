/*
 * Code-behind for the name-value editor window; it only loads the XAML.
 */
using System.Windows;

namespace RalbeTro.Controls.Design.SystemControl
{
    public partial class NameValueWindow : Window
    {
        public NameValueWindow()
        {
            InitializeComponent();
        }
    }
}
