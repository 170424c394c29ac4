/*
 * Wraps one grid connection rate for the design UI, deriving a warning flag, tooltip text and
 * dependent Prohibit flags from the rate's settings. Any change on the rate is re-raised on this
 * view model, so those computed properties follow it. Edit shows a modal window with the view
 * model as its data context. Unless the window is accepted, a clone taken beforehand goes back
 * into the rate's list position. Delete renumbers the grid schedule's rate indices before removing
 * the rate.
 */
using System;
using System.Windows.Input;
using BelviNia.Model.Grids;
using BelviNia.Utils;
using JalleTro;
using System.Windows;
using System.Text;
using RalbeTro.Properties;

namespace RalbeTro.Controls.Design.Grid
{
    public class ConnectionRateViewModel : DesignViewModel
    {
        private readonly GridViewModel _gvm;
        private readonly GridConnectionRate _rate;

        public ConnectionRateViewModel()
        {

        }

        public ConnectionRateViewModel(GridViewModel gvm, GridConnectionRate rate)
        {
            _gvm = gvm;
            _rate = rate;

            // Both commands act on the view model passed as the command parameter, not on this
            // instance, so the parameter must be a ConnectionRateViewModel.
            EditRateCommand = new RelayCommand(o => EditRate((ConnectionRateViewModel)o), "CRVM Edit");
            DeleteRateCommand = new RelayCommand(o => DeleteRate((ConnectionRateViewModel)o), "CRVM Delete");

            if (_rate != null)
            {
                // Re-raised for every rate property change, so Warning, WarningTip and the
                // Prohibit properties are read again by bindings.
                _rate.PropertyChanged += (sender, args) => RaisePropertyChanged("");
            }
        }

        public ICommand EditRateCommand { get; set; }
        public ICommand DeleteRateCommand { get; set; }

        public GridConnectionRate Rate
        {
            get { return _rate; }
        }

        public GridViewModel GridViewModel
        {
            get { return _gvm; }
        }

        public bool Warning
        {
            get
            {
                if (Rate.OffRate || Rate.ProhibitAnyBatteryCharging || Rate.ProhibitAnyGridSales || Rate.ProhibitBatteryFromDischarging
                    || Rate.ProhibitGridFromChargingBattery || Rate.ProhibitGridSalesFromBattery)
                {
                    return true;
                }

                return false;
            }
        }

        public string WarningTip
        {
            get
            {
                var sb = new StringBuilder();

                if (Rate != null)
                {
                    if (Rate.OffRate)
                    {
                        sb.AppendLine(Resources.AdvancedGridView_SalesPruchase);
                    }
                    if (Rate.ProhibitAnyBatteryCharging)
                    {
                        sb.AppendLine(Resources.AdvancedGridView_NoBatteryCharge);
                    }
                    if (Rate.ProhibitAnyGridSales)
                    {
                        sb.AppendLine(Resources.AdvancedGridView_NoGridSales);
                    }
                    if (Rate.ProhibitBatteryFromDischarging)
                    {
                        sb.AppendLine(Resources.AdvancedGridView_NoBatteryDischarge);
                    }
                    if (Rate.ProhibitGridFromChargingBattery)
                    {
                        sb.AppendLine(Resources.AdvancedGridView_ChargeBattery);
                    }
                    if (Rate.ProhibitGridSalesFromBattery)
                    {
                        sb.AppendLine(Resources.AdvancedGridView_NoGridSalesBattery);
                    }
                }
                // AppendLine ends each message with a two-character line break on Windows;
                // dropping the last two characters removes only the final one, so two set flags
                // give two lines with nothing after the second.
                if (sb.Length > 2)
                {
                    sb.Remove(sb.Length - 2, 2);
                }
                return sb.ToString();
            }
        }

        public bool OffRate
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// False while the rate's OffRate flag is set, true otherwise; the next two properties use
        /// the same rule.
        /// </summary>
        public bool ProhibitAnyBatteryCharging
        {
            get
            {
                if (_rate.OffRate)
                {
                    return false;
                }

                return true;
            }
        }

        public bool ProhibitAnyGridSales
        {
            get
            {
                if (_rate.OffRate)
                {
                    return false;
                }

                return true;
            }
        }

        public bool ProhibitBatteryFromDischarging
        {
            get
            {
                if (_rate.OffRate)
                {
                    return false;
                }

                return true;
            }
        }
        /// <summary>
        /// False if the rate has OffRate or ProhibitAnyBatteryCharging set, true only when both are
        /// clear.
        /// </summary>
        public bool ProhibitGridFromChargingBattery
        {
            get
            {
                if (_rate.OffRate || _rate.ProhibitAnyBatteryCharging)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// False if OffRate, ProhibitAnyGridSales or ProhibitBatteryFromDischarging is set on the
        /// rate.
        /// </summary>
        public bool ProhibitGridSalesFromBattery
        {
            get
            {
                if (_rate.OffRate || _rate.ProhibitAnyGridSales || _rate.ProhibitBatteryFromDischarging)
                {
                    return false;
                }

                return true;
            }
        }

        private void EditRate(ConnectionRateViewModel cvm)
        {

            var clone = cvm.Rate.Clone<GridConnectionRate>();

            var ratePropertiesWindow = new RatePropertiesWindow { DataContext = cvm, Owner = Application.Current.MainWindow, WindowStartupLocation = WindowStartupLocation.CenterOwner };
            ratePropertiesWindow.ShowDialog();

            // Any result other than true, including null when the window is simply closed, counts
            // as cancel: the clone replaces cvm's rate at the same index, keeping list order and
            // schedule indices valid.
            if (ratePropertiesWindow.DialogResult != true)
            {
                var index = _gvm.Grid.ConnectionRates.IndexOf(cvm.Rate);
                _gvm.Grid.ConnectionRates.Remove(cvm.Rate);
                _gvm.Grid.ConnectionRates.Insert(index, clone);
            }
        }

        private void DeleteRate(ConnectionRateViewModel cvm)
        {
            // IndexOf must run before Remove. The map keeps lower indices, shifts higher ones down
            // by one and sends the deleted one to 0: four rates with index 1 deleted give [0, 0,
            // 1, 2].
            var old = _gvm.Grid.ConnectionRates.IndexOf(cvm.Rate);
            var array = new int[_gvm.Grid.ConnectionRates.Count];
            for (int i = 0; i < array.Length; i++)
            {
                if (i == old)
                    array[i] = 0;
                if (i < old)
                    array[i] = i;
                if (i > old)
                    array[i] = i - 1;
            }

            // Each schedule value indexes ConnectionRates and must be below its count; rewriting
            // through the map keeps every row pointing at the same rate once the list shrinks.
            foreach (var item in _gvm.Grid.Schedule)
            {
                for (int i = 0; i < item.Length; i++)
                {
                    item[i] = array[item[i]];
                }
            }

            _gvm.Grid.ConnectionRates.Remove(cvm.Rate);
        }
    }
}
