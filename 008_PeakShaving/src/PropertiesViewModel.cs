/*
 * Backs a settings window whose commands take the Window as parameter. Choose stores a picked file
 * path in a named setting, Close saves the settings and Cancel reloads them, and both then close
 * the window. UseAppData writes straight into settings, and IsRestartRequired compares it with the
 * value read at construction.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Input;
using BelviNia.Utils;
using JalleTro;
using Microsoft.Win32;
using ObjectExtensions = BelviNia.Utils.ObjectExtensions;

namespace PeakShaving
{
  public class PropertiesViewModel : ViewModelBase
  {
    private LanguageViewModel _selectedLanguage;
    private readonly bool _previousUseAppData;

    public PropertiesViewModel()
    {
      ChooseCommand = new RelayCommand(Choose, "Properties Choose");
      // Reloading drops every unsaved change made through this view model, including chosen file
      // paths and UseAppData.
      CancelCommand = new RelayCommand(o =>
      {
        Properties.Settings.Default.Reload();
        ((Window)o).Close();
      }, "Properties Cancel");
      CloseCommand = new RelayCommand(o =>
      {
        Properties.Settings.Default.SafeSave();
        ((Window)o).Close();
      }, "Properties Close");

      _useAppData = Properties.Settings.Default.UseAppData;
      _previousUseAppData = Properties.Settings.Default.UseAppData;
    }

    public ICommand CloseCommand { get; set; }
    public ICommand CancelCommand { get; set; }
    public ICommand ChooseCommand { get; set; }

    /// <summary>
    /// The parameter names the settings property to fill, and a null, empty or whitespace name does
    /// nothing. A dialog that ends without a FileName naming an existing file changes nothing.
    /// </summary>
    void Choose(object parameter)
    {
      var name = parameter as string;
      if (string.IsNullOrWhiteSpace(name))
      {
        return;
      }

      var dialog = new OpenFileDialog { CheckFileExists = true };
      dialog.ShowDialog();
      if (File.Exists(dialog.FileName))
      {
        Properties.Settings.Default[name] = dialog.FileName;
        // An empty property name tells bindings that every property may have changed, because the
        // setting that changed depends on the parameter.
        RaisePropertyChanged("");
      }
    }

    public bool IsRestartRequired => _previousUseAppData != _useAppData;

    public LanguageViewModel SelectedLanguage
    {
      get => _selectedLanguage;
      set
      {
        if (Set(ref _selectedLanguage, value))
        {
          RaisePropertyChanged(nameof(IsRestartRequired));
        }
      }
    }

    static readonly IList<string> _availableLanguages = new[] { "en", "es" };

    private static IList<LanguageViewModel> GetAvailableLanguages()
    {
      var results = new List<LanguageViewModel>
      {
        new LanguageViewModel()
      };

      foreach (var language in _availableLanguages)
      {
        var culture = new CultureInfo(language);
        results.Add(new LanguageViewModel(culture));
      }

      return results;
    }

    private bool _useAppData;

    public bool UseAppData
    {
      get => _useAppData;
      set
      {
        // Comparing with the current value means a binding that pushes back the same value neither
        // writes settings nor raises notifications.
        if (value != UseAppData)
        {
          _useAppData = value;
          Properties.Settings.Default.UseAppData = value;
          RaisePropertyChanged(nameof(IsRestartRequired));
        }
      }
    }
  }

 
}
