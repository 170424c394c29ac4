using System.Windows;
using System.Windows.Controls;


namespace RalbeTro.Controls.Results
{
	/// <summary>
	/// Interaction logic for CustomResultsView.xaml
	/// </summary>
	public partial class CustomResultsView : UserControl
	{
		/// <summary>
		/// Code-behind only loads the XAML for the custom results view.
		/// </summary>
		public CustomResultsView()
		{
			InitializeComponent();
		}
	}
}
