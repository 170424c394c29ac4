/*
 * Code-behind for the line plot view; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace RalbeTro.Controls.Results.Graphics;

public partial class LinePlotView : UserControl
{
    public LinePlotView()
    {
        InitializeComponent();
    }
}
