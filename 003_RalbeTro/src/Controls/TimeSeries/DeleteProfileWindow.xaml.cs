using System.Windows;

namespace RalbeTro.Controls.TimeSeries
{
    /// <summary>
    /// Interaction logic for DeleteProfileWindow.xaml
    /// </summary>
    public partial class DeleteProfileWindow : Window
    {
        /// <summary>
        /// Only runs the generated component setup; the window's behaviour is defined in its XAML.
        /// </summary>
        public DeleteProfileWindow()
        {
            InitializeComponent();
        }
    }
}
