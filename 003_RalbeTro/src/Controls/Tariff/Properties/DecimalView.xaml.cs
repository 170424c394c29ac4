/*
 * Code-behind that only builds this control from its XAML layout.
 */
using System.Windows.Controls;

namespace RalbeTro.Controls.Tariff.Properties
{
    public partial class DecimalView : UserControl
    {
        public DecimalView()
        {
            InitializeComponent();
        }
    }
}
