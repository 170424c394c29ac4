/*
 * Code-behind for the view whose markup is loaded by InitializeComponent.
 */
using System.Windows.Controls;

namespace RalbeTro.Controls.Design.UtilityDesign
{
    /// <summary>
    /// Interaction logic for SelectTariffDateView.xaml
    /// </summary>
    public partial class SelectTariffDateView : UserControl
    {
        public SelectTariffDateView()
        {
            InitializeComponent();
        }
    }
}
