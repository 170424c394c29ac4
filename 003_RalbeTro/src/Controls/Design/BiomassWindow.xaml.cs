using System.Windows;

namespace RalbeTro.Controls.Design
{
    /// <summary>
    /// Interaction logic for BiomassWindow.xaml
    /// </summary>
    public partial class BiomassWindow : Window
    {
        /// <summary>
        /// Window shell with no logic beyond its XAML.
        /// </summary>
        public BiomassWindow()
        {
            InitializeComponent();
        }
    }
}
