/*
 * Code-behind for the demand response chooser view; its constructor only loads the XAML.
 */
using System.Windows.Controls;

namespace RalbeTro.Elegant.Choose
{
    public partial class ChooseDemandResponseView : UserControl
	{
		public ChooseDemandResponseView()
		{
			InitializeComponent();
		}
	}
}
