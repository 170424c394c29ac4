/*
 * Code-behind for the MATLAB controller view; it only loads the XAML.
 */
using System.Windows.Controls;

namespace RalbeTro.Controls.Design.SystemControl
{
    public partial class MatlabControllerView : UserControl
    {
        public MatlabControllerView()
        {
            InitializeComponent();
        }
    }
}
