/*
 * Code-behind that only builds this view from its XAML markup.
 */
using System.Windows.Controls;

namespace RalbeTro.Controls.Tariff.Properties
{
    public partial class ChoiceView : UserControl
    {
        public ChoiceView()
        {
            InitializeComponent();
        }
    }
}
