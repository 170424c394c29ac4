/*
 * Wraps one tariff rate for display. The constructor classifies the rate by charge type and
 * derives its season, time-of-use, whole-day and whole-year flags and a headline value once. It
 * also builds cost label and tooltip text, which are rebuilt whenever the shared culture-changed
 * event fires. A caller-supplied colour map keyed by rate id is kept in step with the Color
 * property, and a set of tariff properties marks the rate as filtered, with change notifications
 * for the derived flags.
 */
namespace RalbeTro.Controls.Tariff
{
  using BelviNia.Genability.Model.Tariff;
  using BelviNia.Model.Components.Utility;

  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Linq;
  using System.Text;
  using System.Windows.Input;
  using System.Windows.Media;

  using JalleTro;
  
  public class RateViewModel : ViewModelBase
  {
    private string _costLabel;
    private string _costToolTip;
    private Color _color = Colors.DeepSkyBlue;
    private bool _isSelected = true;

    private readonly ObservableCollection<TariffProperty> _filteredProperties;
    private readonly object _lockObj = new object();

    private readonly string[] _daysOfWeek = new[] { "M", "T", "W", "Th", "F", "Sa", "Su" };

    public RateViewModel(
      TariffRate rate, 
      string units,
      Dictionary<int, Color> rateColors,
      ICommand edit = null,
      ICommand delete = null)
    {
      Rate = rate;
      RateType = GetRateType(rate);

      IsTransactionTypeVisible = GetVisibility(RateType);

      WholeDay = GetWholeDayFlag(rate);
      WholeYear = GetWholeYearFlag(rate);
      Unit = units;
      _filteredProperties = new ObservableCollection<TariffProperty>();

      // This runs after Rate and Unit are set because the cost label and tooltip read both through
      // DisplayUnit; the same method is the culture handler, so the text is rebuilt on each
      // culture change.
      RateViewModel_CultureChanged(null, null);

      SeasonLabel = GetSeasonLabel(rate);
      TouLabel = GetTouLabel(rate);

      Value = GetValue(rate);

      EditCommand = edit;
      DeleteCommand = delete;

      ViewModelBase.CultureChanged += RateViewModel_CultureChanged;
      _filteredProperties.CollectionChanged += FilteredPropertiesOnCollectionChanged;
      RateColors = rateColors;
    }

    private void FilteredPropertiesOnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
      this.RaisePropertyChanged(nameof(IsFiltered));
      this.RaisePropertyChanged(nameof(FilteredPropertyNames));
    }

    private void RateViewModel_CultureChanged(object sender, EventArgs e)
    {
      CostLabel = GetInfoLabel(Rate);
      CostToolTip = GetInfoToolTip(Rate);
    }

    private bool GetVisibility(RateType rateType)
    {
      return rateType == RateType.Consumption;
    }

    public ICommand DeleteCommand { get; }

    public ICommand EditCommand { get; }

    private Dictionary<int, Color> RateColors { get; }

    public Color Color
    {
      get => _color;
      set
      {
        // Set returns true only on an actual change, so the opaque colour and the shared map entry
        // for this rate id update only then; a null map is skipped.
        if (this.Set(ref _color, value))
        {
          this.RaisePropertyChanged(nameof(AlphaColor));
          if (RateColors != null)
            RateColors[Rate.TariffRateId] = _color;
        }
      }
    }

    public bool IsSelected
    {
      get => _isSelected; set => this.Set(ref _isSelected, value);
    }

    public bool IsFiltered => _filteredProperties.Any();

    /// <summary>
    /// One display name per line, with duplicates dropped.
    /// </summary>
    public string FilteredPropertyNames => string.Join("\n", _filteredProperties.Select(p => p.DisplayName).Distinct());

    /// <summary>
    /// The lock keeps concurrent calls from interleaving. Adding a property already present, or
    /// removing one that is absent, does nothing, and each real change raises IsFiltered and
    /// FilteredPropertyNames through the collection handler.
    /// </summary>
    public void SetFiltered(TariffProperty property, bool filtered)
    {
      lock (_lockObj)
      {
        if (!filtered && _filteredProperties.Contains(property))
        {
          _filteredProperties.Remove(property);
        }

        if (filtered && !_filteredProperties.Contains(property))
        {
          _filteredProperties.Add(property);
        }
      }
    }

    public bool IsEditable => Rate.MasterTariffRateId == BrinotiaTariffVersion.TariffBuilderRateId;

    public TariffRate Rate { get; }

    public Color AlphaColor => Color.FromArgb(255, Color.R, Color.G, Color.B);

    public RateType RateType { get; }

    public bool WholeYear { get; }

    public bool WholeDay { get; }

    public bool IsTransactionTypeVisible { get; }

    public string Unit { get; }

    public string CostLabel
    {
      get => _costLabel;
      private set => this.Set(ref _costLabel, value);
    }
    public string CostToolTip
    {
      get => _costToolTip;
      private set => this.Set(ref _costToolTip, value);
    }
    public string SeasonLabel { get; }

    public string TouLabel { get; }

    public double Value { get; }

    private static RateType GetRateType(TariffRate rate)
    {
      // FIXED_PRICE and QUANTITY both map to Fixed, and any other charge type, such as TAX,
      // becomes Other.
      switch (rate.ChargeType)
      {
        case "CONSUMPTION_BASED":
          return RateType.Consumption;

        case "DEMAND_BASED":
          return RateType.Demand;

        case "FIXED_PRICE":
          return RateType.Fixed;

        case "QUANTITY":
          return RateType.Fixed;

        default:
          return RateType.Other;
      }
    }

    private static bool GetWholeYearFlag(TariffRate rate)
    {
      return rate.TimeOfUse?.TouPeriods == null;
    }
    
    private static bool GetWholeDayFlag(TariffRate rate)
    {
      var tou = rate.TimeOfUse;

      // True when there are no periods, or when every period runs 00:00 to 00:00, which the flag
      // treats as the whole day.
      return (tou?.TouPeriods == null) || tou.TouPeriods.All(x => x.FromHour == 0 && x.FromMinute == 0 && x.ToHour == 0 && x.ToMinute == 0); 
    }

    public override string ToString()
    {
      return $"{RateType}: {Rate?.RateName}";
    }

    /// <summary>
    /// Several bands are joined with the separator. A single band with a positive amount shows that
    /// amount with DisplayUnit, and TAX amounts are scaled by 100, so 0.05 with unit mo becomes 5
    /// %/mo. A missing, zero or negative amount, or no band at all, gives TBD.
    /// </summary>
    private string GetInfoLabel(TariffRate rate, string separator = " | ")
    {
      if (Rate.RateBands.Count > 1)
      {
        var bandStrings = Rate.RateBands.Select(GetBandString);

        return string.Join(separator, bandStrings);
      }

      if (rate.RateBands.Count > 0)
        if (rate.RateBands[0].RateAmount != null)
          return rate.RateBands[0].RateAmount > 0
            ? string.Format("{0} {1}", Rate.ChargeType == "TAX" ? rate.RateBands[0].RateAmount * 100 : rate.RateBands[0].RateAmount, DisplayUnit)
            : "TBD";

      return "TBD";
    }

    private string GetBandString(TariffRateBand band)
    {
      // Each part ends with a separator or a space. A Max part appears only when its flag is set
      // and its limit is present, and it uses the plain Unit.
      var str = "";

      if (band.RateAmount != null)
        str += string.Format("{0} {1}; ", band.RateAmount, DisplayUnit);

      if (band.HasConsumptionLimit)
        if (band.ConsumptionUpperLimit != null)
          str += string.Format("Max: {0} {1} ", band.ConsumptionUpperLimit, Unit);

      if (band.HasDemandLimit)
        if (band.DemandUpperLimit != null)
          str += string.Format("Max: {0} {1} ", band.DemandUpperLimit, Unit);

      if(band.HasPropertyLimit)
        if (band.PropertyUpperLimit != null)
          str += string.Format("Max: {0} {1} ", band.PropertyUpperLimit, Unit);

      return str;
    }

    private string GetInfoToolTip(TariffRate rate)
    {
      var label = "";

      if (!string.IsNullOrEmpty(rate.RateGroupName))
        label += $"Group: {rate.RateGroupName}\n";

      var info = GetInfoLabel(rate, "\n");

      return label + info;
    }

    private string GetSeasonLabel(TariffRate rate)
    {
      // Without either season the rate covers the whole calendar year; otherwise the time-of-use
      // season takes precedence over the rate's own.
      if (rate.Season == null && rate.TimeOfUse?.Season == null)
        return "1/1 - 12/31";

      var season = rate.TimeOfUse?.Season ?? rate.Season;

      return $"{season.SeasonFromMonth}/{season.SeasonFromDay} - " + $"{season.SeasonToMonth}/{season.SeasonToDay}";
    }

    private string GetTouLabel(TariffRate rate)
    {
      if (rate.TimeOfUse?.TouPeriods == null)
        return "Always";

      var builder = new StringBuilder();

      foreach (var period in rate.TimeOfUse.TouPeriods)
      {
        if (builder.Length > 0)
          builder.Append("; ");

        // Day indexes start at Monday, so a period from day 0 to day 4 running 8:00 to 17:30
        // prints M - F 08:00 - 17:30.
        builder.Append($"{_daysOfWeek[period.FromDayOfWeek]} - {_daysOfWeek[period.ToDayOfWeek]} " +
                       $"{period.FromHour:00}:{period.FromMinute:00} - {period.ToHour:00}:{period.ToMinute:00}");
      }

      return builder.ToString();
    }

    public string DisplayUnit
    {
      get
      {
        // Tax rates show a percent over the unit and other rates the currency symbol over it; a
        // blank unit leaves just the currency symbol.
        if (!string.IsNullOrWhiteSpace(Unit))
          return (Rate.ChargeType == "TAX") ? "%/" + Unit : CurrencySymbol + "/" + Unit;
        else
          return CurrencySymbol;
      }
    }

    private static double GetValue(TariffRate rate)
    {
      // The headline value is the largest band amount that is present, or 0 when no band has one.
      var vals = rate.RateBands.Where(x => x.RateAmount != null).Select(x => x.RateAmount.Value).ToList();

      return vals.Count > 0 ? vals.Max() : 0;
    }
  }

}
