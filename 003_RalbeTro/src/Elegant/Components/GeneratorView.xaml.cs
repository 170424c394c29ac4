using System.Windows.Controls;

namespace RalbeTro.Elegant.Components
{
    /// <summary>
    /// Interaction logic for GeneratorView.xaml
    /// </summary>
    public partial class GeneratorView : UserControl
    {
        /// <summary>
        /// Code-behind only loads the XAML; behavior lives in bindings.
        /// </summary>
        public GeneratorView()
        {
            InitializeComponent();
        }
    }
}
