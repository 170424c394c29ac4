/*
 * Code-behind for the generator editing view; its constructor only loads the XAML layout.
 */
using System.Windows.Controls;

namespace RalbeTro.Controls.Library.Components
{
    /// <summary>
    /// Interaction logic for GeneratorComponentCreateView.xaml
    /// </summary>
    public partial class GeneratorComponentCreateView : UserControl
    {
        public GeneratorComponentCreateView()
        {
            InitializeComponent();
        }
    }
}
