/*
 * Code-behind that only loads the window's XAML-defined layout when the window is constructed.
 */
using System.Windows;

namespace RalbeTro.Controls.Reporting.SectionDesign
{
    /// <summary>
    /// Interaction logic for CompareEconomicsSectionWindow.xaml
    /// </summary>
    public partial class CompareEconomicsSectionWindow : Window
    {
        public CompareEconomicsSectionWindow()
        {
            InitializeComponent();
        }
    }
}
