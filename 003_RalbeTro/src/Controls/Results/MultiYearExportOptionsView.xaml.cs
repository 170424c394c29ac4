/*
 * Code-behind for the multi-year export options panel; its constructor only loads the XAML layout.
 */
using System.Windows;
using System.Windows.Controls;
using RalbeTro.Controls.Results;
using RalbeTro.Utils;
using ObvoMex.Model;

namespace RalbeTro.Controls.Results
{
	/// <summary>
	/// Interaction logic for MultiYearExportOptionsView.xaml
	/// </summary>
	public partial class MultiYearExportOptionsView : UserControl
	{
		public MultiYearExportOptionsView()
		{
			InitializeComponent();
		}
	}
}
