/*
 * Wraps an optional culture as a selectable language entry with a display label and an IETF tag. A
 * null culture stands for the default entry, labelled "en" with an empty tag.
 */
using System.Globalization;
using JalleTro;

namespace PeakShaving
{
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
        {
          return "en";
        }

        // Spanish entries get a " - BETA" suffix after "NativeName (EnglishName)".
        if (_culture.TwoLetterISOLanguageName == "es")
        {
          return $"{_culture.NativeName} ({_culture.EnglishName}) - BETA";
        }

        return $"{_culture.NativeName} ({_culture.EnglishName})";
      }
    }
    public string TagName => _culture?.IetfLanguageTag ?? "";

    public CultureInfo Culture => _culture;
  }
}
