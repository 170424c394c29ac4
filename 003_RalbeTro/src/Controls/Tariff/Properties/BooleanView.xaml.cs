/*
 * Code-behind that only loads this control's layout from its XAML markup.
 */
using System.Windows.Controls;

namespace RalbeTro.Controls.Tariff.Properties
{
    public partial class BooleanView : UserControl
    {
        public BooleanView()
        {
            InitializeComponent();
        }
    }
}
