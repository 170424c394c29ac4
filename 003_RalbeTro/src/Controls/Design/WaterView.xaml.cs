using System.CodeDom.Compiler;
using System.Windows.Controls;

namespace RalbeTro.Controls.Design {
	/// <summary>
	/// Interaction logic for WaterView.xaml
	/// </summary>
    public partial class WaterView: UserControl {
        /// <summary>Initializes a new instance of the <see cref="WaterView"/> class.</summary>
		public WaterView() => InitializeComponent();
    }
}
