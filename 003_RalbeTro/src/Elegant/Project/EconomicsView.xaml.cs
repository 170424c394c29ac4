using System.Windows;
using System.Windows.Controls;

namespace RalbeTro.Elegant.Project
{
    /// <summary>
    /// Interaction logic for EconomicsView.xaml
    /// </summary>
    public partial class EconomicsView : UserControl
    {
        /// <summary>
        /// The economics layout is built from XAML; there is no code-behind logic.
        /// </summary>
        public EconomicsView()
        {
            InitializeComponent();
        }
    }
}
