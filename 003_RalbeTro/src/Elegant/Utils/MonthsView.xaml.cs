/*
 * Code-behind for a user control that only loads its XAML content.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalbeTro.Elegant.Utils
{
    public partial class MonthsView : UserControl
    {
        public MonthsView()
        {
            InitializeComponent();
        }
    }
}
