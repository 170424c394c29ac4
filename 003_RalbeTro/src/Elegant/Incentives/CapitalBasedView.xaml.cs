/*
 * User control code-behind whose constructor only builds the visual tree defined in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalbeTro.Elegant.Incentives
{
    public partial class CapitalBasedView : UserControl
    {
        public CapitalBasedView()
        {
            InitializeComponent();
        }
    }
}
