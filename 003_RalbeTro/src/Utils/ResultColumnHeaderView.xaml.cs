using System.Windows.Controls;

namespace RalbeTro.Utils
{
    /// <summary>
    /// Interaction logic for ResultColumnHeaderView.xaml
    /// </summary>
    public partial class ResultColumnHeaderView : UserControl
    {
        /// <summary>
        /// Loads the markup, which holds only an empty grid.
        /// </summary>
        public ResultColumnHeaderView()
        {
            InitializeComponent();
        }
    }
}
