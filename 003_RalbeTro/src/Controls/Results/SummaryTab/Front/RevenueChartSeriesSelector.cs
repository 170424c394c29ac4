/*
 * Chooses which chart series descriptor draws each revenue data item by its DayData kind: energy
 * items get EnergyDescriptor and component items get ComponentDescriptor.
 */
using System;
using Telerik.Windows.Controls.ChartView;

namespace RalbeTro.Controls.Results.SummaryTab.Front {
  public class RevenueChartSeriesSelector : ChartSeriesDescriptorSelector {
    public ChartSeriesDescriptor EnergyDescriptor { get; set; }
    public ChartSeriesDescriptor ComponentDescriptor { get; set; }

    public override ChartSeriesDescriptor SelectDescriptor(ChartSeriesProvider provider, object context) {
      if(context is RevenueChartViewModel.DayData data) {
        switch(data.Kind) {
          case RevenueChartViewModel.DayDataKind.Energy:
            return this.EnergyDescriptor;
          case RevenueChartViewModel.DayDataKind.Component:
            return this.ComponentDescriptor;
        }
      }
      // Reached for a null or non-DayData context, and for any kind other than Energy or
      // Component.
      throw new NotSupportedException();
    }
  }
}
