/*
 * Limits end-time choices to 00:30 through 24:00 once the XAML controls exist.
 */
using System.Windows.Controls;

namespace RalbeTro.Controls.Tariff.TariffBuilder
{
	public partial class TimeOfUseView : UserControl
	{
		public TimeOfUseView()
		{
			InitializeComponent();
			EndTimePicker.StartTime = new System.TimeSpan(0, 30, 0);
			EndTimePicker.EndTime = new System.TimeSpan(24, 00, 0);
		}
	}
}
