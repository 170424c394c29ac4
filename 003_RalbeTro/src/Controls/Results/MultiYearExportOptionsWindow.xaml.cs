/*
 * Window code-behind for the multi-year export options; constructing it only loads the window's
 * XAML layout.
 */
using System.Windows;
using System.Windows.Controls;
using RalbeTro.Controls.Results;
using ObvoMex.Model;

namespace RalbeTro.Controls.Results
{
	/// <summary>
	/// Interaction logic for MultiyearExportOptionsWindow.xaml
	/// </summary>
	public partial class MultiYearExportOptionsWindow : Window
	{
		public MultiYearExportOptionsWindow()
		{
			InitializeComponent();
		}
	}
}
