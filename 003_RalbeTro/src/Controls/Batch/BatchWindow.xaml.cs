using System.Windows;

namespace RalbeTro.Controls.Batch
{
    /// <summary>
    /// Interaction logic for BatchWindow.xaml
    /// </summary>
    public partial class BatchWindow : Window
    {
        /// <summary>
        /// Loads the markup from BatchWindow.xaml, which declares no content.
        /// </summary>
        public BatchWindow()
        {
            InitializeComponent();
        }
    }
}
