/*
 * Code-behind for the surface plot view; it only loads its markup.
 */
using System.Windows;

namespace RalbeTro.Controls.Results.Graphics
{
    public partial class SurfacePlotView
    {
        public SurfacePlotView()
        {
            InitializeComponent();
        }
    }
}
