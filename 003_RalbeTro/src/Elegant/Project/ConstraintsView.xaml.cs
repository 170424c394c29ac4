/*
 * Code-behind for a user control that only loads its XAML content and holds no logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalbeTro.Elegant.Project
{
    /// <summary>
    /// Interaction logic for ConstraintsView.xaml
    /// </summary>
    public partial class ConstraintsView : UserControl
    {
        public ConstraintsView()
        {
            InitializeComponent();
        }
    }
}
