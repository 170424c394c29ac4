/*
 * Code-behind for the multi-design control; it only loads its XAML content.
 */
using System.Windows.Controls;

namespace RalbeTro.Controls.Design
{
	public partial class MultiDesignView : UserControl
	{
		public MultiDesignView()
		{
			InitializeComponent();
		}
	}
}
