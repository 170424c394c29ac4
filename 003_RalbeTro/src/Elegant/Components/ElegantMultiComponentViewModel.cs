/*
 * Base for views that pick several components. It holds a collection of design view models and a
 * selected one. Add requests go to the design page, with the design name taken from the command
 * parameter. Reading AdContent starts an asynchronous fetch keyed by Spot and the selected
 * design's manufacturer. The result comes back through the AdContent setter, which raises change
 * notification and allows the next fetch.
 */
using RalbeTro.Controls;
using RalbeTro.Controls.Design;
using BelviNia.Model;
using BelviNia.Services;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Net.Http;
using System.Windows;
using System.Windows.Input;
using BelviNia.Model.Components;
using BelviNia.Utils;
using JalleTro;

namespace RalbeTro.Elegant.Components
{
  /// <summary>
  /// For selecting multiple components
  /// </summary>
  public abstract class ElegantMultiComponentViewModel : DesignViewModel
  {
    private DesignViewModel _selectedDesign;
    private AdService _adService;
    private const string _url = "https://users.example/api/v1/ads";
    private bool _adInProcess;
    private string _adContent;

    public ObservableCollection<DesignViewModel> Designs { get; } = 
      new ObservableCollection<DesignViewModel>();

    /// <summary>
    /// Subclasses override this to choose the ad slot. The base sends an empty string.
    /// </summary>
    protected virtual string Spot { get; } = "";

    protected ElegantMultiComponentViewModel()
    {
      AddCommand = new RelayCommand(o =>
      {
        Add((string)o);
      }, "Add Component");
    }

    public ICommand AddCommand { get; }

    private void Add(string design)
    {
      ControlsViewModel.DesignPage.ChooseDesign(design);
    }

    public DesignViewModel SelectedDesign
    {
      get { return _selectedDesign; }
      set
      {
        if (_selectedDesign == value) return;
        _selectedDesign = value;
        RaisePropertyChanged("SelectedDesign");
      }
    }

    /// <summary>
    /// The service is created on first use and reused for every later fetch.
    /// </summary>
    private async void ReadAdContent()
    {
      if (_adService == null)
      {
        _adService = new AdService();
      }
      var content = await _adService.GetAdAsync(_url, Spot, SelectedDesign?.GetManufacturer()?.Name);
      AdContent = content;
    }

    public string AdContent
    {
      get
      {
        // The flag stops repeated reads from starting more requests while one is pending. After
        // the setter clears it, the next read starts a new fetch, so each completed fetch allows
        // one more.
        if (!_adInProcess)
        {
          _adInProcess = true;
          ReadAdContent();
        }

        return _adContent;
      }
      set
      {
        Set(ref _adContent, value, "AdContent");
        _adInProcess = false;
      }
    }
  }
}
