/*
 * Code-behind for the thermal results control, whose constructor only loads the layout defined in
 * its accompanying markup.
 */
using BelviNia.Model.Results;
using System.Windows;
using System.Windows.Controls;

namespace RalbeTro.Controls.Results
{
    /// <summary>
    /// Interaction logic for ThermalView.xaml
    /// </summary>
    public partial class ThermalView : UserControl
    {
        public ThermalView()
        {
            InitializeComponent();
           
        }
    }
}
