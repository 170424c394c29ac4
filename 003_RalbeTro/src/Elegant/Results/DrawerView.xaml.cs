/*
 * Code-behind for the results drawer; it only builds its XAML content and keeps no state.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Resources;

namespace RalbeTro.Elegant.Results
{
    /// <summary>
    /// Interaction logic for DrawerView.xaml
    /// </summary>
    public partial class DrawerView : UserControl
    {
        public DrawerView()
        {
            InitializeComponent();
        }
    }
}
