/*
 * WPF user control whose constructor just loads the companion XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalbeTro.Elegant.Incentives
{
    public partial class BonusView : UserControl
    {
        public BonusView()
        {
            InitializeComponent();
        }
    }
}
