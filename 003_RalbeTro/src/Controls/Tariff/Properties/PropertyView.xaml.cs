/*
 * Code-behind that only builds this view from its XAML markup.
 */
using System.Windows.Controls;

namespace RalbeTro.Controls.Tariff.Properties
{
    public partial class PropertyView : UserControl
    {
        public PropertyView()
        {
            InitializeComponent();
        }
    }
}
