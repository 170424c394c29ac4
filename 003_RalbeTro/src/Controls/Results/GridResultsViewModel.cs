/*
 * Presents grid results: purchase and sale time series, plus a monthly table for one rate chosen
 * by name. A dictionary from rate name to rate is built lazily on the first read of the rate list.
 * The selected name then picks which rate's monthly rows are shown.
 */
using BelviNia.Model.Results;
using System.Collections.Generic;

namespace RalbeTro.Controls.Results
{
    class GridResultsViewModel : ControlsViewModel
    {
        private readonly ResultGrid _grid;
        private readonly TimeSeriesData _timeseries;
        /// <summary>
        /// Null until GridRateList is first read, and GridInformation returns null until then.
        /// </summary>
        private Dictionary<string, Rate> _gridRates;

        public GridResultsViewModel()
        {
        }

        public GridResultsViewModel(ResultGrid grid, TimeSeriesData timeseries)
        {
            _grid = grid;
            _timeseries = timeseries;            
            Name = _grid.Name;
        }

        public string Name { get; private set; }

        public override string ToString()
        {
            return Name;
        }

        public TimeSeriesColumn GridPurchase
        {
            get
            {
                if (_timeseries == null)
                    return null;
                // Purchases and sales are looked up by column kind alone, not by this grid's name.
                return _timeseries.GetTimeSeriesColumn(TimeSeriesData.ColumnName.GridPurchases);
            }
        }

        public TimeSeriesColumn GridSellback
        {
            get
            {
                if (_timeseries == null)
                    return null;
                return _timeseries.GetTimeSeriesColumn(TimeSeriesData.ColumnName.GridSales);
            }
        }

        public List<string> GridRateList
        {
            get
            {
                if (_gridRates == null)
                {
                    _gridRates = new Dictionary<string, Rate>();
                    // Dictionary.Add throws on a repeated key, so two rates with the same name, or
                    // a rate named All, make this getter throw.
                    foreach (var gu in _grid.Rates)
                    {
                        _gridRates.Add(gu.Name, gu);
                    }

                    // The extra All entry maps to the aggregate rate and matches the initial
                    // selection.
                    _gridRates.Add("All", _grid.AllRates);
                }
                // A new list is returned on each read, but the keys come from the dictionary built
                // once.
                return new List<string>(_gridRates.Keys);              
            }
        }

        private string _gridSelectedRate = "All";

        public string GridSelectedRate
        {
            get { return _gridSelectedRate; }
            set
            {
                // Setting the same name again does nothing. Otherwise both notifications are
                // raised, so the bound selector and the monthly table refresh together.
                if (_gridSelectedRate != value)
                {
                    _gridSelectedRate = value;
                    RaisePropertyChanged("GridSelectedRate");
                    RaisePropertyChanged("GridInformation");
                }
            }
        }

        public IList<GridUse> GridInformation
        {
            get
            {
                if (_gridRates == null)
                    return null;
                // The indexer throws if the selected name is not a key, so the selection must come
                // from GridRateList.
                return _gridRates[GridSelectedRate].Monthly;
            }
        }        
    }
}
