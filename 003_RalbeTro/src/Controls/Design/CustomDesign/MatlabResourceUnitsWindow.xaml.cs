/*
 * Dialog that exposes Units as a dependency property, so XAML can bind it, and closes with a true
 * result when OK is clicked.
 */
using System.Windows;

namespace RalbeTro.Controls.Design.CustomDesign
{
    /// <summary>
    /// Interaction logic for MatlabResourceUnitsWindow.xaml
    /// </summary>
    public partial class MatlabResourceUnitsWindow : Window
    {
        public MatlabResourceUnitsWindow()
        {
            InitializeComponent();
        }

        public static readonly DependencyProperty UnitsProperty = DependencyProperty.Register("Units", typeof(string), typeof(MatlabResourceUnitsWindow), new PropertyMetadata(null));

        public string Units
        {
            get { return (string)GetValue(UnitsProperty); }
            set { SetValue(UnitsProperty, value); }
        }

        private void OkClick(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a window shown with ShowDialog closes it, and ShowDialog
            // returns true.
            DialogResult = true;
        }
    }
}
