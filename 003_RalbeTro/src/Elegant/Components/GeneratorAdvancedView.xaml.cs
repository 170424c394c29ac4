/*
 * Code-behind whose only work is loading the control's XAML-defined layout.
 */
using System.Windows.Controls;

namespace RalbeTro.Elegant.Components
{
    public partial class GeneratorAdvancedView : UserControl
    {
        public GeneratorAdvancedView()
        {
            InitializeComponent();
        }
    }
}
