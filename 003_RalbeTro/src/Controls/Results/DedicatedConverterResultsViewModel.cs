/*
 * Exposes a converter result as two lists of labelled rows for the results view to bind to. Each
 * row pairs a localized label with the inverter figure and then the rectifier figure, so the two
 * directions read side by side. Both lists are rebuilt from the stored result every time they are
 * read.
 */
using System.Collections.Generic;
using RalbeTro.Properties;
using BelviNia.Model.Results;

namespace RalbeTro.Controls.Results
{
    public class DedicatedConverterResultsViewModel : ControlsViewModel
    {
        /// <summary>
        /// Set only by the two-argument constructor; Left and Right read it with no null check.
        /// </summary>
        private readonly ResultDedicatedConverter _converter;

        /// <summary>
        /// Leaves _converter null, so Left and Right need an instance built with the other
        /// constructor.
        /// </summary>
        public DedicatedConverterResultsViewModel() { }

        public DedicatedConverterResultsViewModel(ResultDedicatedConverter dc, TimeSeriesData timeseries)
        {
            _converter = dc;
        }

        /// <summary>
        /// Output statistics in a fixed order: mean, minimum, maximum, then capacity factor.
        /// </summary>
        public List<SimpleInfo> Left
        {
            get
            {
                return new List<SimpleInfo>
                {
                    new SimpleInfo(Resources.ConverterResultsViewModel_ConverterStatistics_Mean_Output,  _converter.InverterMeanOutput, _converter.RectifierMeanOutput),
                    new SimpleInfo(Resources.ConverterResultsViewModel_ConverterStatistics_Minimum_Output,  _converter.InverterMinOutput, _converter.RectifierMinOutput),
                    new SimpleInfo(Resources.ConverterResultsViewModel_ConverterStatistics_Maximum_Output, _converter.InverterMaxOutput, _converter.RectifierMaxOutput),
                    new SimpleInfo(Resources.ConverterResultsViewModel_ConverterStatistics_Capacity_Factor, _converter.InverterCapacityFactor, _converter.RectifierCapacityFactor)
                };
            }
        }

        /// <summary>
        /// Electrical totals in a fixed order: hours of operation, energy out, energy in, then
        /// losses.
        /// </summary>
        public List<SimpleInfo> Right
        {
            get
            {
                return new List<SimpleInfo>
                {
                    new SimpleInfo(Resources.ConverterResultsViewModel_ConverterElectrical_Hours_of_Operation,  _converter.InverterHoursOfOperation, _converter.RectifierHoursOfOperation),
                    new SimpleInfo(Resources.ConverterResultsViewModel_ConverterElectrical_Energy_Out,  _converter.InverterEnergyOut, _converter.RectifierEnergyOut),
                    new SimpleInfo(Resources.ConverterResultsViewModel_ConverterElectrical_Energy_In,  _converter.InverterEnergyIn, _converter.RectifierEnergyIn),
                    new SimpleInfo(Resources.ConverterResultsViewModel_ConverterElectrical_Losses,  _converter.InverterLosses, _converter.RectifierLosses),
                };
            }
        }
    }
}
