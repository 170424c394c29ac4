/*
 * WPF user control whose constructor only instantiates the elements declared in its XAML.
 */
using System.Windows;
using System.Windows.Controls;


namespace RalbeTro.Elegant.Incentives
{
    public partial class ItcView : UserControl
    {
        public ItcView()
        {
            InitializeComponent();
        }
    }
}
