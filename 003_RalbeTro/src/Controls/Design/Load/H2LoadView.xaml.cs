using System.Windows;
using System.Windows.Controls;

namespace RalbeTro.Controls.Design.Load
{
    /// <summary>
    /// Interaction logic for H2LoadView.xaml
    /// </summary>
    public partial class H2LoadView : UserControl
    {
        /// <summary>
        /// Builds the visual tree declared in the matching XAML file.
        /// </summary>
        public H2LoadView()
        {
            this.InitializeComponent();
        }

    }
}
