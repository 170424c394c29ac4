/*
 * Turns one converter result into display data: a name taken from the converter, the rectifier and
 * inverter power-output columns looked up in the time series data, and two tables of labelled rows
 * that pair an inverter value with a rectifier value. The time series properties call the lookup
 * on each read, while the table properties build a new list from the converter's current values on
 * every get, so nothing here is cached except the name.
 */
namespace RalbeTro.Controls.Results
{
   using System.Collections.Generic;
   using System.Linq;
   using BelviNia.Model.Results;

   internal class ConverterResultsViewModel : ControlsViewModel
   {
      private readonly ResultConverter _converter;
      private readonly TimeSeriesData _timeseries;

      /// <summary>
      /// Leaves the converter, the time series and Name unset; the two output properties then
      /// return null through their null-conditional lookup.
      /// </summary>
      public ConverterResultsViewModel()
      { }

      public ConverterResultsViewModel(ResultConverter converter, TimeSeriesData timeseries)
      {
         this._converter = converter;
         this._timeseries = timeseries;
         // Name is read from the converter only once, here, so ToString keeps showing this value
         // even if the converter's name changes later.
         this.Name = this._converter.Name;
      }

      public string Name { get; private set; }

      [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "Presents a table of data")]
      [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1721:PropertyNamesShouldNotMatchGetMethods", Justification = "Presents a table of data")]
      public override string ToString()
      {
         // Returning Name lets item controls that fall back to ToString show the converter's name
         // for this view model.
         return this.Name;
      }

      /// <summary>
      /// Gets the rectifier output. 
      /// </summary>
      /// <value>The rectifier output.</value>
      public TimeSeriesColumn RectifierOutput => this._timeseries?.GetTimeSeriesColumn(TimeSeriesData.ColumnName.RectifierPowerOutput);

      /// <summary>
      /// Gets the inverter output. 
      /// </summary>
      /// <value>The inverter output.</value>
      public TimeSeriesColumn InverterOutput => this._timeseries?.GetTimeSeriesColumn(TimeSeriesData.ColumnName.InverterPowerOutput);

      /// <summary>
      /// Gets the converter statistics. 
      /// </summary>
      /// <value>The converter statistics.</value>
      public List<SimpleInfo> ConverterStatistics
      {
         get
         {
            // Each row puts the inverter value first and the rectifier value second under one
            // localized label, in the order capacity, mean, minimum, maximum and capacity factor.
            return new List<SimpleInfo>
               {
               new SimpleInfo(Properties.Resources.ConverterResultsViewModel_ConverterStatistics_Capacity, this._converter.InverterCapacity, this._converter.RectifierCapacity),
               new SimpleInfo(Properties.Resources.ConverterResultsViewModel_ConverterStatistics_Mean_Output, this._converter.InverterMeanOutput, this._converter.RectifierMeanOutput),
               new SimpleInfo(Properties.Resources.ConverterResultsViewModel_ConverterStatistics_Minimum_Output, this._converter.InverterMinOutput, this._converter.RectifierMinOutput),
               new SimpleInfo(Properties.Resources.ConverterResultsViewModel_ConverterStatistics_Maximum_Output, this._converter.InverterMaxOutput, this._converter.RectifierMaxOutput),
               new SimpleInfo(Properties.Resources.ConverterResultsViewModel_ConverterStatistics_Capacity_Factor, this._converter.InverterCapacityFactor, this._converter.RectifierCapacityFactor),
               };
         }
      }

      /// <summary>
      /// Gets the converter electrical. 
      /// </summary>
      /// <value>The converter electrical.</value>
      public List<SimpleInfo> ConverterElectrical
      {
         get
         {
            var ceList = new List<SimpleInfo>
               {
               new SimpleInfo(Properties.Resources.ConverterResultsViewModel_ConverterElectrical_Hours_of_Operation, this._converter.InverterHoursOfOperation, this._converter.RectifierHoursOfOperation),
               new SimpleInfo(Properties.Resources.ConverterResultsViewModel_ConverterElectrical_Energy_Out, this._converter.InverterEnergyOut, this._converter.RectifierEnergyOut),
               new SimpleInfo(Properties.Resources.ConverterResultsViewModel_ConverterElectrical_Energy_In, this._converter.InverterEnergyIn, this._converter.RectifierEnergyIn),
               new SimpleInfo(Properties.Resources.ConverterResultsViewModel_ConverterElectrical_Losses, this._converter.InverterLosses, this._converter.RectifierLosses),
               };
            // Extension results are appended after the four fixed rows, one row per result in the
            // converter's order; an empty set leaves just those four rows.
            ceList.AddRange(this._converter.ExtensionResults.Select(er => new SimpleInfo(er)));
            return ceList;
         }
      }
   }
}
