/*
 * Code-behind for the grid extension view; its constructor only loads the XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;
using ObvoMex;
using JalleTro;
using RalbeTro.Properties;

namespace RalbeTro.Controls.Design.Grid
{
    public partial class GridExtensionView : UserControl
    {
        public GridExtensionView()
        {
            InitializeComponent();
        }
    }
}
