/*
 * Code-behind for a user control with no logic of its own: the constructor only builds the layout
 * through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;


namespace RalbeTro.Controls.Design.Grid
{
    public partial class MonthlyPurchaseView : UserControl
    {
        
        public MonthlyPurchaseView()
        {
            this.InitializeComponent();
        }
        
    }
}
