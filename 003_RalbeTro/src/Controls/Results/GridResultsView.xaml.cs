/*
 * Code-behind for the grid results control, whose constructor only loads the layout defined in its
 * markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalbeTro.Controls.Results
{
    /// <summary>
    /// Interaction logic for GridResultsView.xaml
    /// </summary>
    public partial class GridResultsView : UserControl
    {
        public GridResultsView()
        {
            InitializeComponent();
        }
    }
}
