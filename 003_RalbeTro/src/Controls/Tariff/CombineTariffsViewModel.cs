/*
 * Builds one utility out of two tariffs that the user picks through two tariff pickers, both
 * opened in library mode. Each picker's property changes are relayed as IsReady, and the first
 * picker's also as IsTariff1Loaded, so the view can enable its action once both pickers report
 * valid. GetCombinedUtility loads both tariff models through a shared cache, which fills both at
 * once and strips their generation rates. It then runs the combine step and wraps the first model
 * in a new Genability utility named after it.
 */
namespace RalbeTro.Controls.Tariff
{
  using BelviNia.Model.Components.Utility;
  using BelviNia.Utils;
  using ObvoMex.Model;
  using JalleTro;

  using System.ComponentModel;
  using System.Threading.Tasks;

  public class CombineTariffsViewModel : ViewModelBase
  {
    private GenabilityUtilityModel _tariff1;
    private GenabilityUtilityModel _tariff2;
    private bool _hasAddedGenerationRate;

    public CombineTariffsViewModel()
    {
      GetTariffViewModel1 = new GetTariffViewModel
      {
        LibraryTariffSelected = true
      };

      GetTariffViewModel2 = new GetTariffViewModel
      {
        LibraryTariffSelected = true
      };

      GetTariffViewModel1.PropertyChanged += Tariff1Update;
      GetTariffViewModel2.PropertyChanged += Tariff2Update;
      this.PropertyChanged += OnPropertyChanged;
    }

    public async Task<Utility> GetCombinedUtility()
    {
      var tariff1 = await GetTariff1();
      var tariff2 = await GetTariff2();

      CombineTariffsUtils.CombineTariffs(tariff1, tariff2);

      // The returned utility carries tariff1 after the combine call, while tariff2 only serves as
      // an input to that call.
      var utility = LibraryService.Instance.CreateByName<Utility>("Genability");
      utility.Model = tariff1;

      utility.Name = tariff1.Tariff.TariffName;
      utility.Abbreviation = tariff1.Tariff.TariffCode;

      return utility;
    }

    /// <summary>
    /// Re-raises IsReady for every other own property change; skipping IsReady itself keeps this
    /// handler from re-entering itself without end.
    /// </summary>
    private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName != nameof(IsReady))
        this.RaisePropertyChanged(nameof(IsReady));
    }

    private void Tariff1Update(object sender, PropertyChangedEventArgs e)
    {
      this.RaisePropertyChanged(nameof(IsTariff1Loaded));
      this.RaisePropertyChanged(nameof(IsReady));
    }

    private void Tariff2Update(object sender, PropertyChangedEventArgs e)
    {
      this.RaisePropertyChanged(nameof(IsReady));
    }

    public bool HasAddedGenerationRate
    {
      get => _hasAddedGenerationRate;
      set => this.Set(ref _hasAddedGenerationRate, value);
    }

    public GetTariffViewModel GetTariffViewModel1 { get; }

    public GetTariffViewModel GetTariffViewModel2 { get; }


    public bool IsTariff1Loaded => GetTariffViewModel1.Valid;

    private bool IsTariff2Loaded => GetTariffViewModel2.Valid;

    public bool IsReady => IsTariff1Loaded && IsTariff2Loaded;

    public async Task<GenabilityUtilityModel> GetTariff1()
    {
      // A null cache loads both tariffs, not just this one, so whichever getter runs first also
      // fills the other's cache.
      if (_tariff1 == null)
        await GetTariffs();

      return _tariff1;
    }

    public async Task<GenabilityUtilityModel> GetTariff2()
    {
      if (_tariff2 == null)
        await GetTariffs();

      return _tariff2;
    }

    private async Task GetTariffs()
    {
      var tariff = await GetTariffViewModel1.GetUtility();
      _tariff1 = tariff.Model as GenabilityUtilityModel;

      tariff = await GetTariffViewModel2.GetUtility();
      _tariff2 = tariff.Model as GenabilityUtilityModel;

      RemoveGeneration(_tariff1, _tariff2);
    }

    private void RemoveGeneration(GenabilityUtilityModel tariff1, GenabilityUtilityModel tariff2)
    {
      CombineTariffsUtils.RemoveGenerationRate(tariff1);
      CombineTariffsUtils.RemoveGenerationRate(tariff2);

      // Only the first tariff's contracted-rate flag is cleared, and the first tariff is the one
      // that becomes the combined utility's model.
      tariff1.Tariff.HasContractedRates = false;
    }
  }
}
