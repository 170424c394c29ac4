using System.Windows.Controls;
using RalbeTro.Controls.Error;

namespace RalbeTro.Controls.Results {

    public partial class ResultDetailView : UserControl {

        /// <summary>
        /// Loads the detail layout defined in markup.
        /// </summary>
        public ResultDetailView() {

            this.InitializeComponent();
            
        }
    }

}
