/*
 * Code-behind for the optimal system type plot view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace RalbeTro.Controls.Results.Graphics;

public partial class OptimalSystemTypePlotView: UserControl
{
    public OptimalSystemTypePlotView()
    {
        InitializeComponent();
    }
}
