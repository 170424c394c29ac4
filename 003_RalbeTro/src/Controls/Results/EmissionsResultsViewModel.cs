/*
 * Presents a result's emissions totals as a six-row table for the emissions results page. The
 * table is rebuilt from the stored ResultModel on each read of EmissionsStatistics. ToString
 * returns the localized Name, which serves as the tab caption.
 */
using BelviNia.Model.Results;
using RalbeTro.Properties;
using System.Collections.Generic;

namespace RalbeTro.Controls.Results
{
    internal class EmissionsResultsViewModel : ControlsViewModel
    {
        #region Private Fields
        /// <summary>
        /// Left null by the parameterless constructor.
        /// </summary>
        private readonly ResultModel _result;
        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public EmissionsResultsViewModel()
        {
        }

        /// <summary>
        /// Secondary constructor
        /// </summary>
        public EmissionsResultsViewModel(ResultModel result)
        {
            _result = result;
        }
        #endregion

        #region Public Methods

        #endregion

        #region Public Properties

        /// <summary>
        /// Name Property
        /// </summary>
        public string Name => Resources.EmissionsResultsViewModel_Name_Emissions;

        /// <summary>
        /// ToString() override.  Returns Name
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// EmissionsStatistics Property
        /// </summary>
        public List<SimpleInfo> EmissionsStatistics
        {
            get
            {
                // Returns null, not an empty list, when there is no result or the result carries
                // no emissions, so the view has no rows to bind.
                if (_result == null || _result.Emissions == null) return null;

                // Rows are always in this order: carbon dioxide, carbon monoxide, unburned
                // hydrocarbons, particulate matter, sulfur dioxide, nitrogen oxides. Each shows
                // its quantity as stored, with no percentage.
                return new List<SimpleInfo>()
                {
                    new SimpleInfo(Resources.EmissionsResultsViewModel_EmissionsStatistics_Carbon_Dioxide, _result.Emissions.Co2),
                    new SimpleInfo(Resources.EmissionsResultsViewModel_EmissionsStatistics_Carbon_Monoxide, _result.Emissions.Co),
                    new SimpleInfo(Resources.EmissionsResultsViewModel_EmissionsStatistics_Unburned_Hydrocarbons, _result.Emissions.Uhc),
                    new SimpleInfo(Resources.EmissionsResultsViewModel_EmissionsStatistics_Particulate_Matter, _result.Emissions.Pm),
                    new SimpleInfo(Resources.EmissionsResultsViewModel_EmissionsStatistics_Sulfur_Dioxide, _result.Emissions.So2),
                    new SimpleInfo(Resources.EmissionsResultsViewModel_EmissionsStatistics_Nitrogen_Oxides, _result.Emissions.Nox),
                };
            }
        }
        #endregion
    }
}
