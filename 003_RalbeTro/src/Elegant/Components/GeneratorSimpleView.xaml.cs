using System.Windows.Controls;

namespace RalbeTro.Elegant.Components
{
    /// <summary>
    /// Interaction logic for GeneratorSimpleView.xaml
    /// </summary>
    public partial class GeneratorSimpleView : UserControl
    {
        /// <summary>
        /// Code-behind only loads the XAML; all behavior comes from bindings.
        /// </summary>
        public GeneratorSimpleView()
        {
            InitializeComponent();
        }
    }
}
