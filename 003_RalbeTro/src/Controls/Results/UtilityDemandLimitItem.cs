/*
 * Row data for a monthly demand-limit table: nullable off-peak and peak values plus one nullable
 * value per demand-response event.
 */
using System.Collections.Generic;

namespace RalbeTro.Controls.Results
{
	public class UtilityDemandLimitItem
	{
		public string Month { get; set; }
		public decimal? OffPeak { get; set; }
		public decimal? Peak { get; set; }
		public List<decimal?> DemandResponseEvents { get; set; }
	}
}
