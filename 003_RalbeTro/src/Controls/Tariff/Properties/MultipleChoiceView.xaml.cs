/*
 * Code-behind that only builds this multiple-choice control from its XAML markup.
 */
using System.Windows.Controls;

namespace RalbeTro.Controls.Tariff.Properties
{
    public partial class MultipleChoiceView : UserControl
    {
        public MultipleChoiceView()
        {
            InitializeComponent();
        }
    }
}
