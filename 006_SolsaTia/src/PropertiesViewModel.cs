/*
 * Backs a properties window whose language and app-data choices are written into
 * Properties.Settings.Default as soon as they change. Cancel discards those pending edits by
 * reloading the settings, while Close copies a modified proxy into the settings and saves them.
 * Both commands expect the window as their parameter and close it. The language list always starts
 * with a system-default entry, followed by one entry per listed culture. IsRestartRequired
 * compares the current choices with the values captured when the view model was built.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using JalleTro;
using BelviNia;
using BelviNia.Utils;
using Microsoft.Win32;

namespace SolsaTia
{
    public class PropertiesViewModel : ViewModelBase
    {
        /// <summary>
        /// Each culture name here becomes one entry after the system-default entry, so adding a
        /// name adds it to Languages.
        /// </summary>
        private static readonly IList<string> _availableLanguages = new[] {"en", "es"};

        private readonly IList<LanguageViewModel> _languages;
        private LanguageViewModel _selectedLanguage;

        private readonly string _previousLanguage;
        private readonly bool _previousUseAppData;

        private bool _useAppData;

        public PropertiesViewModel()
        {
            ChooseCommand = new RelayCommand(Choose, "Properties Choose");
            CancelCommand = new RelayCommand(
                o =>
                {
                    // Reload is needed because the setters below have already written into the
                    // in-memory settings.
                    Properties.Settings.Default.Reload();
                    ((Window) o).Close();
                },
                "Properties Cancel");

            CloseCommand = new RelayCommand(
                o =>
                {
                    // The proxy is copied only when edited, so an untouched proxy setting is left
                    // as it was.
                    if (ProxyViewModel.Modified)
                        Properties.Settings.Default.Proxy = ProxyViewModel.Model;

                    Properties.Settings.Default.SafeSave();
                    ((Window) o).Close();
                },
                "Properties Close");

            _previousLanguage = Properties.Settings.Default.Language;
            _languages = GetAvailableLanguages();
            // An unmatched stored language (for example "fr") falls back to index 0, the
            // system-default entry.
            _selectedLanguage = _languages.FirstOrDefault(x => x.TagName == Properties.Settings.Default.Language)
                                ?? _languages[0];
            _useAppData = Properties.Settings.Default.UseAppData;
            // Captured once, so the restart check compares against the state at construction, not
            // the last save.
            _previousUseAppData = Properties.Settings.Default.UseAppData;

            ProxyViewModel = new ProxyViewModel(Properties.Settings.Default.Proxy);
        }

        public ICommand CloseCommand { get; set; }

        public ICommand CancelCommand { get; set; }

        public ICommand ChooseCommand { get; set; }

        public ProxyViewModel ProxyViewModel { get; }

        private void Choose(object parameter)
        {
            var parameterAsString = parameter as string;
            // The parameter names the settings key that receives the chosen file path.
            if (string.IsNullOrWhiteSpace(parameterAsString))
                return;

            var dialog = new OpenFileDialog {CheckFileExists = true};
            dialog.ShowDialog();
            // If the dialog is cancelled, FileName is empty, File.Exists is false, and nothing is
            // stored.
            if (File.Exists(dialog.FileName))
            {
                Properties.Settings.Default[parameterAsString] = dialog.FileName;
                // An empty property name tells bindings that every property may have changed.
                RaisePropertyChanged("");
            }
        }

        /// <summary>
        /// If the window opened with "en" and Spanish is chosen, this is true; choosing English
        /// again makes it false.
        /// </summary>
        public bool IsRestartRequired => (_previousLanguage != _selectedLanguage.TagName) ||
                                         (_previousUseAppData != _useAppData);

        public IList<LanguageViewModel> Languages => _languages;

        public LanguageViewModel SelectedLanguage
        {
            get => _selectedLanguage;
            set
            {
                // Set reports a change only for a different value, so the setting and notification
                // follow only then.
                if (Set(ref _selectedLanguage, value))
                {
                    Properties.Settings.Default.Language = _selectedLanguage.TagName;

                    RaisePropertyChanged(nameof(IsRestartRequired));
                }
            }
        }

        private static IList<LanguageViewModel> GetAvailableLanguages()
        {
            // The null-culture entry stands for the system default and sits first, which the
            // constructor's index-0 fallback relies on.
            var list = new List<LanguageViewModel> {new LanguageViewModel(null)};
            foreach (var language in _availableLanguages)
            {
                var culture = new CultureInfo(language);
                list.Add(new LanguageViewModel(culture));
            }

            return list;
        }

        public bool UseAppData
        {
            get => _useAppData;
            set
            {
                if (value != UseAppData)
                {
                    _useAppData = value;
                    Properties.Settings.Default.UseAppData = value;

                    RaisePropertyChanged(nameof(IsRestartRequired));
                }
            }
        }
    }

    public class LanguageViewModel : ViewModelBase
    {
        private readonly CultureInfo _culture;

        public LanguageViewModel(CultureInfo culture = null)
        {
            _culture = culture;
        }

        public string DisplayName
        {
            get
            {
                if (_culture == null)
                    return Properties.Resources.PropertiesView_SystemDefaultLanguage;

                if (_culture.TwoLetterISOLanguageName == "es")
                    return $"{_culture.NativeName} ({_culture.EnglishName}) - BETA";

                return $"{_culture.NativeName} ({_culture.EnglishName})";
            }
        }

        /// <summary>
        /// The system-default entry yields "", which SelectedLanguage stores as the Language
        /// setting.
        /// </summary>
        public string TagName => _culture != null ? _culture.IetfLanguageTag : "";

        public CultureInfo Culture => _culture;
    }
}
