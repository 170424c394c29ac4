using System.Windows;
using System.Windows.Controls;

namespace RalbeTro.Controls.Location
{
    /// <summary>
    /// Interaction logic for LocationView.xaml
    /// </summary>
    public partial class LocationView : UserControl
    {
        /// <summary>
        /// View for LocationViewModel; the layout is an empty grid.
        /// </summary>
        public LocationView()
        {
            InitializeComponent();
        }
    }
}
