/*
 * Code-behind that only loads this control's XAML layout.
 */
using System.Windows.Controls;

namespace RalbeTro.Controls.Results {

    public partial class ResultDetailView : UserControl {

        public ResultDetailView() {

            this.InitializeComponent();
            
        }
    }

}
