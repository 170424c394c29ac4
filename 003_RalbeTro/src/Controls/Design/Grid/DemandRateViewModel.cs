/*
 * Wraps one grid demand rate with the same edit and delete pattern as the connection rate view
 * model, but against the grid's DemandRates list and DemandSchedule. Its warning depends only on
 * the rate's MaintainSoc flag, and its tooltip quotes the first SOC sensitivity value. Changes to
 * the rate and to its IndependentDemandRateSensitivity collection are both re-raised on this view
 * model.
 */
using System.Windows.Input;
using BelviNia.Model.Grids;
using BelviNia.Utils;
using JalleTro;
using System.Windows;
using System;
using System.Text;

namespace RalbeTro.Controls.Design.Grid
{
    public class DemandRateViewModel : DesignViewModel
    {
        private readonly GridViewModel _gvm;
        private readonly GridDemandRate _demandRate;

        public DemandRateViewModel()
        {

        }

        public DemandRateViewModel(GridViewModel gvm, GridDemandRate demandRate)
        {
            _gvm = gvm;
            _demandRate = demandRate;

            EditDemandRateCommand = new RelayCommand(o => EditDemandRate((DemandRateViewModel)o), "DRVM Demand Edit");
            DeleteDemandRateCommand = new RelayCommand(o => DeleteDemandRate((DemandRateViewModel)o), "DRVM Demand Delete");

            if (_demandRate != null)
            {
                _demandRate.PropertyChanged += (sender, args) => this.RaisePropertyChanged("");
                // Additions and removals in the sensitivity collection arrive through
                // CollectionChanged, not PropertyChanged, so they need this separate subscription;
                // the collection must be non-null whenever the rate is.
                _demandRate.IndependentDemandRateSensitivity.CollectionChanged += (sender, args) => this.RaisePropertyChanged("");
            }
        }

        public ICommand EditDemandRateCommand { get; set; }
        public ICommand DeleteDemandRateCommand { get; set; }

        public GridDemandRate DemandRate
        {
            get { return _demandRate; }
        }

        public bool Warning
        {
            get
            {
                if(DemandRate != null)
                {
                    if(DemandRate.MaintainSoc)
                    {
                        return true;
                    }
                }
                
                return false;
            }
        }

        public string WarningTip
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                if(DemandRate != null)
                {
                    if (DemandRate.MaintainSoc)
                    {
                        if(DemandRate.SocSensitivity != null)
                        {
                            if(DemandRate.SocSensitivity.Count > 0)
                            {
                                // Only the first SOC sensitivity value is quoted, so a first value
                                // of 80 gives "Maintain battery state of charge at 80%"; a null or
                                // empty list adds no text.
                                sb.AppendLine("Maintain battery state of charge at " + DemandRate.SocSensitivity[0].ToString() + "%");
                            }
                        }
                    }
                }
                // Trims the trailing line break left by AppendLine.
                if (sb.Length > 2)
                {
                    sb.Remove(sb.Length - 2, 2);
                }
                return sb.ToString();
            }
        }

        private void EditDemandRate(DemandRateViewModel cvm)
        {

            var clone = cvm.DemandRate.Clone<GridDemandRate>();

            var ratePropertiesWindow = new DemandRatePropertiesWindow { DataContext = cvm, Owner = Application.Current.MainWindow, WindowStartupLocation = WindowStartupLocation.CenterOwner };
            ratePropertiesWindow.ShowDialog();

            // Cancel puts the clone back at the edited rate's position in DemandRates.
            if (ratePropertiesWindow.DialogResult != true)
            {
                var index = _gvm.Grid.DemandRates.IndexOf(cvm.DemandRate);
                _gvm.Grid.DemandRates.Remove(cvm.DemandRate);
                _gvm.Grid.DemandRates.Insert(index, clone);
            }
        }

        private void DeleteDemandRate(DemandRateViewModel cvm)
        {
            // Same renumbering as for connection rates: three demand rates with the last deleted
            // (old = 2) give the map [0, 1, 0].
            var old = _gvm.Grid.DemandRates.IndexOf(cvm.DemandRate);
            var array = new int[_gvm.Grid.DemandRates.Count];
            for (int i = 0; i < array.Length; i++)
            {
                if (i == old)
                    array[i] = 0;
                if (i < old)
                    array[i] = i;
                if (i > old)
                    array[i] = i - 1;
            }

            // DemandSchedule values index DemandRates and are remapped before the rate is removed.
            foreach (var item in _gvm.Grid.DemandSchedule)
            {
                for (int i = 0; i < item.Length; i++)
                {
                    item[i] = array[item[i]];
                }
            }

            _gvm.Grid.DemandRates.Remove(cvm.DemandRate);
        }
    }
}
