/*
 * A UserControl subclass that adds nothing; its constructor is empty.
 */
using System.Windows.Controls;

namespace RalbeTro.Controls.Results
{
    public class ResultsCommonView : UserControl
    {
        public ResultsCommonView()
        {
        }
    }
}
