using System.Windows;
using Telerik.Windows.Controls.GridView;
using BelviNia.Model;
using BelviNia.Model.MeteringRates;

namespace RalbeTro.Controls.Design.Grid
{
    public partial class RatePropertiesWindow : Window
    {
        
        public RatePropertiesWindow()
        {
            // Builds the window from its XAML before any bindings are used.
            this.InitializeComponent();
        }
        
    }


}
