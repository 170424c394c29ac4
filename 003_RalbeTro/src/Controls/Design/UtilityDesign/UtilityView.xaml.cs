/*
 * Code-behind for a user control that does nothing beyond loading the layout defined in its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalbeTro.Controls.Design.UtilityDesign
{
    /// <summary>
    /// Interaction logic for UtilityView.xaml
    /// </summary>
    public partial class UtilityView : UserControl
    {
        public UtilityView()
        {
            InitializeComponent();
        }
    }
}
