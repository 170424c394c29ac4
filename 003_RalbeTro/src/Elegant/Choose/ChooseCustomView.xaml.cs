/*
 * Code-behind for the custom component chooser view; its constructor only loads the XAML.
 */
using System.Windows.Controls;

namespace RalbeTro.Elegant.Choose
{
    public partial class ChooseCustomView : UserControl
	{
		public ChooseCustomView()
		{
			InitializeComponent();
		}
	}
}
