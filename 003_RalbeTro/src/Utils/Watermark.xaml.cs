/*
 * Code-behind for a XAML user control; the constructor just loads its markup.
 */
using System.Windows.Controls;

namespace RalbeTro.Utils
{
    public partial class Watermark : UserControl
    {
        public Watermark()
        {
            this.InitializeComponent();
        }
    }
}
