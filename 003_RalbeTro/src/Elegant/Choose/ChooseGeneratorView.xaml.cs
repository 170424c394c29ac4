/*
 * Code-behind for the generator chooser view; its constructor only loads the XAML.
 */
using System.Windows.Controls;

namespace RalbeTro.Elegant.Choose
{
    public partial class ChooseGeneratorView : UserControl
	{
		public ChooseGeneratorView()
		{
			InitializeComponent();
		}
	}
}
