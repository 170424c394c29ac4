/*
 * Code-behind for the internal controller view; it only loads the XAML.
 */
using System.Windows.Controls;

namespace RalbeTro.Controls.Design.SystemControl
{
    public partial class InternalControllerView : UserControl
    {
        public InternalControllerView()
        {
            InitializeComponent();
        }
    }
}
