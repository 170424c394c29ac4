using System.Windows;

namespace RalbeTro.Controls.Design.Load
{
	/// <summary>
	/// Interaction logic for DownloadTimeSeriesWindow.xaml
	/// </summary>
	public partial class DownloadTimeSeriesWindow : Window
	{
		/// <summary>
		/// Expects its DataContext to be a DownloadTimeSeriesViewModel, assigned by the caller.
		/// </summary>
		public DownloadTimeSeriesWindow()
		{
			InitializeComponent();
		}
	}
}
