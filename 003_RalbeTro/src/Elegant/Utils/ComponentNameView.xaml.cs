using System.Windows.Controls;

namespace RalbeTro.Elegant.Utils
{
    /// <summary>
    /// Interaction logic for ComponentNameView.xaml
    /// </summary>
    public partial class ComponentNameView : UserControl
    {
        public ComponentNameView()
        {
            InitializeComponent();
        }
    }
}
