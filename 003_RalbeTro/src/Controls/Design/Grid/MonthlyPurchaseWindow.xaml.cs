/*
 * Window code-behind that only loads its XAML layout on construction.
 */
using System.Windows;

namespace RalbeTro.Controls.Design.Grid
{
    public partial class MonthlyPurchaseWindow : Window
    {
        public MonthlyPurchaseWindow()
        {
            InitializeComponent();
        }
    }
}
