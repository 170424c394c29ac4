using System.Windows.Controls;

namespace RalbeTro.Elegant.Utils
{
    /// <summary>
    /// Interaction logic for CostsCollectionView.xaml
    /// </summary>
    public partial class CostsCollectionView : UserControl
    {
        public CostsCollectionView()
        {
            InitializeComponent();
        }
    }
}
