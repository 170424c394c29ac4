using System.Windows;

using JalleTro;
using BelviNia.Model;
using System.Windows.Controls;

namespace RalbeTro.Controls.Design.Grid
{
    public partial class DemandRatePropertiesWindow : Window
    {
        public DemandRatePropertiesWindow()
        {
            InitializeComponent();
        }
    }
}
