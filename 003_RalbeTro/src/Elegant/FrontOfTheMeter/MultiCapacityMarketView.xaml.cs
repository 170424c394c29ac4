/*
 * Code-behind that only loads the multi capacity market markup, with no logic of its own.
 */
using System.Windows.Controls;

namespace RalbeTro.Elegant.FrontOfTheMeter
{
    /// <summary>
    /// Interaction logic for MultiCapacityMarketView.xaml
    /// </summary>
    public partial class MultiCapacityMarketView : UserControl
    {
        public MultiCapacityMarketView()
        {
            InitializeComponent();
        }


    }
}
