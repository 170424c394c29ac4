using System.CodeDom.Compiler;
using System.Windows.Controls;

namespace RalbeTro.Controls.Design {
	/// <summary>
	/// Interaction logic for TemperatureView.xaml
	/// </summary>
    public partial class TemperatureView: UserControl {
        /// <summary>Initializes a new instance of the <see cref="TemperatureView"/> class.</summary>
		public TemperatureView() => InitializeComponent();
    }
}
