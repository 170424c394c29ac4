using System.Windows;
using System.Windows.Controls;

namespace RalbeTro.Elegant.Project
{
    /// <summary>
    /// Interaction logic for EmissionsView.xaml
    /// </summary>
    public partial class EmissionsView : UserControl
    {
        /// <summary>
        /// The emissions layout is built from XAML; there is no code-behind logic.
        /// </summary>
        public EmissionsView()
        {
            InitializeComponent();
        }
    }
}
