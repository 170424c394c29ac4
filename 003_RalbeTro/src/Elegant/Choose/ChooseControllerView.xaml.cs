/*
 * Code-behind for the controller chooser view; its constructor only loads the XAML.
 */
using System.Windows.Controls;

namespace RalbeTro.Elegant.Choose
{
    public partial class ChooseControllerView : UserControl
	{
		public ChooseControllerView()
		{
			InitializeComponent();
		}
	}
}
