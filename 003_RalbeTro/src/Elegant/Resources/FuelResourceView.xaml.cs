/*
 * Code-behind for the fuel resource view; it only loads its XAML content and defines no handlers.
 */
using System.Windows;
using System.Windows.Controls;
using BelviNia.Model;

namespace RalbeTro.Elegant.Resources
{
    /// <summary>
    /// Interaction logic for FuelResourceView.xaml
    /// </summary>
    public partial class FuelResourceView : UserControl
    {
        public FuelResourceView()
        {
            InitializeComponent();
        }
    }
}
