/*
 * Code-behind for the EV charger chooser view; its constructor only loads the XAML.
 */
using System.Windows.Controls;

namespace RalbeTro.Elegant.Choose
{
    public partial class ChooseEvChargerView : UserControl
	{
		public ChooseEvChargerView()
		{
			InitializeComponent();
		}
	}
}
