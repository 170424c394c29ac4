/*
 * Code-behind that only loads the solar storage PPA markup, nothing else.
 */
using System.Windows.Controls;

namespace RalbeTro.Elegant.FrontOfTheMeter
{
    /// <summary>
    /// Interaction logic for SolarStoragePpaView.xaml
    /// </summary>
    public partial class SolarStoragePpaView : UserControl
    {
        public SolarStoragePpaView()
        {
            InitializeComponent();
        }
    }
}
