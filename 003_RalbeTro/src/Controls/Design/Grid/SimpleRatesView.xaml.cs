/*
 * Code-behind that only loads the view's XAML component; it adds no handlers or state of its own.
 */
using System.Windows;
using System.Windows.Controls;
using BelviNia;

namespace RalbeTro.Controls.Design.Grid
{
    /// <summary>
    /// Interaction logic for SimpleRatesView.xaml
    /// </summary>
    public partial class SimpleRatesView : UserControl
    {
        public SimpleRatesView()
        {
			InitializeComponent();
        }
    }
}
