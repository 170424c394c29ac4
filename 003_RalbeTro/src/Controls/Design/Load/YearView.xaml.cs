using System.Windows;
using System.Windows.Controls;

namespace RalbeTro.Controls.Design.Load
{
    /// <summary>
    /// Interaction logic for YearView.xaml
    /// </summary>
    public partial class YearView : UserControl
    {
        /// <summary>
        /// Builds the visual tree declared in the matching XAML file.
        /// </summary>
        public YearView()
        {
            this.InitializeComponent();
        }

    }
}
