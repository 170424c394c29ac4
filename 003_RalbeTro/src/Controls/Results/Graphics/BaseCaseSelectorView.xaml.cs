/*
 * Code-behind for the base case selector view; its constructor only loads the XAML content through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace RalbeTro.Controls.Results.Graphics
{
    /// <summary>
    /// Interaction logic for BaseCaseSelectorView.xaml
    /// </summary>
    public partial class BaseCaseSelectorView : UserControl
    {
        public BaseCaseSelectorView()
        {
            InitializeComponent();
        }
    }
}
