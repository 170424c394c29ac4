/*
 * WPF user control whose constructor does nothing but load its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalbeTro.Elegant.Incentives
{
    public partial class DepreciationView : UserControl
    {
        public DepreciationView()
        {
            InitializeComponent();
        }
    }
}
