/*
 * A dialog view model that searches an online time-series library for load data near a location
 * and returns the chosen series. The constructor looks up the location's climate zones and blocks
 * until the lookup finishes. It uses the IECC match to decide whether the site counts as inside
 * the US, builds a grouped list of selectable zones and runs a first search; changing
 * SelectedClimateZone starts another search. Search filters by the selected zone's group, fills
 * Items and sets State, which drives the Show* flags. Show opens the window modally and, on
 * confirm, downloads the selected series, shifted by one day plus half a year when its hemisphere
 * differs from the site's.
 */
using ObvoMex.Services;
using ObvoMex.Utils;
using BelviNia.Model;
using BelviNia.Utils;
using JalleTro;
using Model = BelviNia.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;

namespace RalbeTro.Controls.Design.Load
{
	public class DownloadTimeSeriesViewModel : ViewModelBase
	{
		/// <summary>
		/// True only when the site's IECC code matched an entry in IeccClimateZones. It decides
		/// whether IECC zones are offered and whether the 320 km radius is kept.
		/// </summary>
		public bool IsInsideUs { get; }

		public enum ViewState { Searching, HasResults, NoResults, Error }
        /// <summary>
        /// Search compares a zone's Group against these two constants to decide which filter
        /// parameter gets the zone name.
        /// </summary>
        private const string _iecc = "IECC";
        private const string _kg = "Köppen-Geiger";
        private ViewState _state;
		private ObservableCollection<ItemViewModel> _items;
		private ItemViewModel _selectedItem;
		private ClimateZoneInfo _selectedClimateZone;
		private CollectionViewSource _allClimateZones;

        public class Result
		{
			public string Name { get; set; }
			public List<float> Values { get; set; } = new List<float>();
			/// <summary>
			/// Download overwrites this default with the series' own step size.
			/// </summary>
			public int TimeStepSize { get; set; } = 60;
		}

		public class ItemViewModel
		{
			public ItemViewModel(TimeSeriesSearchResult data)
			{
				Data = data;
				// The coordinate label is built once from the search result's longitude and
				// latitude.
				Location = Model.Resources.Locale.GetCoordinatesLabel(new Model.Resources.Longitude((decimal)data.Longitude), new Model.Resources.Latitude((decimal)data.Latitude));
			}

			public TimeSeriesSearchResult Data { get; }
			public string Name { get { return Data.Name; } }
			public string Location { get; }
			/// <summary>
			/// Data.Distance is divided by 1000 and shown with one decimal in the current culture;
			/// 45200 becomes "45.2".
			/// </summary>
			public string Distance { get { return (Data.Distance / 1000.0f).ToString("N1"); } }
			public string IeccClimateZone { get { return Data.IeccClimateZone; } }
			public string KoeppenGeigerClimateZone { get { return Data.KoeppenGeigerClimateZone; } }
			/// <summary>
			/// Joins both zone codes when both are present, for example "4A / Cfa".
			/// </summary>
			public string ClimateZone { get { return FormatClimateZone(IeccClimateZone, KoeppenGeigerClimateZone); } }
			public string Description { get { return Data.Description; } }
		}

		public class ClimateZoneInfo
		{
			/// <summary>
			/// isEnabled defaults to true; several Köppen-Geiger entries below pass false.
			/// </summary>
			public ClimateZoneInfo(string group, Color color, string name, bool isEnabled = true, string description = null)
			{
				Group = group;
				Color = color;
				Name = name;
				IsEnabled = isEnabled;
				Description = description;
			}

			public string Group { get; }

            public Color Color { get; }

			public string Name { get; }

			public bool IsEnabled { get; }

			public string Description { get; }
		}

        /// <summary>
        /// Names must match the Iecc codes returned by the climate zone service, because the
        /// constructor finds the local zone by exact name comparison.
        /// </summary>
        public List<ClimateZoneInfo> IeccClimateZones { get; } = new List<ClimateZoneInfo>
        {
            new ClimateZoneInfo(_iecc, Color.FromRgb(253, 105, 179), "1A"),
            new ClimateZoneInfo(_iecc, Color.FromRgb(254, 0, 2), "2A"),
            new ClimateZoneInfo(_iecc, Color.FromRgb(254, 0, 2), "2B"),
            new ClimateZoneInfo(_iecc, Color.FromRgb(210, 107, 30), "3A"),
            new ClimateZoneInfo(_iecc, Color.FromRgb(210, 107, 30), "3B"),
            new ClimateZoneInfo(_iecc, Color.FromRgb(210, 107, 30), "3C"),
            new ClimateZoneInfo(_iecc, Color.FromRgb(254, 255, 0), "4A"),
            new ClimateZoneInfo(_iecc, Color.FromRgb(254, 255, 0), "4B"),
            new ClimateZoneInfo(_iecc, Color.FromRgb(254, 255, 0), "4C"),
            new ClimateZoneInfo(_iecc, Color.FromRgb(0, 255, 0), "5A"),
            new ClimateZoneInfo(_iecc, Color.FromRgb(0, 255, 0), "5B"),
            new ClimateZoneInfo(_iecc, Color.FromRgb(0, 155, 203), "6A"),
            new ClimateZoneInfo(_iecc, Color.FromRgb(0, 155, 203), "6B"),
            new ClimateZoneInfo(_iecc, Color.FromRgb(160, 32, 241), "7A"),
            new ClimateZoneInfo(_iecc, Color.FromRgb(160, 32, 241), "8A")
        };

        /// <summary>
        /// The same exact-name rule applies to the KoeppenGeiger code. Group holds _kg, the key the
        /// zone list is grouped by.
        /// </summary>
        public List<ClimateZoneInfo> KoeppenGeigerClimateZones { get; } = new List<ClimateZoneInfo>
        {
            new ClimateZoneInfo(_kg, Color.FromRgb(0, 0, 254), "Af", description: "Tropical / Rainforest"),
            new ClimateZoneInfo(_kg, Color.FromRgb(0, 119, 255), "Am", description: "Tropical / Monsoon"),
            new ClimateZoneInfo(_kg, Color.FromRgb(70, 169, 250), "Aw", description: "Tropical / Savanna, Wet"),
            new ClimateZoneInfo(_kg, Color.FromRgb(70, 169, 250), "As", description: "Tropical / Savanna, Dry"),
            new ClimateZoneInfo(_kg, Color.FromRgb(254, 0, 0), "BWh", description: "Arid / Desert / Hot"),
            new ClimateZoneInfo(_kg, Color.FromRgb(254, 150, 149), "BWk", description: "Arid / Desert / Cold"),
            new ClimateZoneInfo(_kg, Color.FromRgb(245, 163, 1), "BSh", description: "Arid / Steppe / Hot"),
            new ClimateZoneInfo(_kg, Color.FromRgb(255, 219, 99), "BSk", description: "Arid / Steppe / Cold"),
            new ClimateZoneInfo(_kg, Color.FromRgb(255, 255, 0), "Csa", description: "Temperate / Dry Summer / Hot Summer"),
            new ClimateZoneInfo(_kg, Color.FromRgb(198, 199, 0), "Csb", description: "Temperate / Dry Summer / Warm Summer"),
            new ClimateZoneInfo(_kg, Color.FromRgb(198, 199, 0), "Csc", false, description: "Temperate / Dry Summer / Cold Summer"),
            new ClimateZoneInfo(_kg, Color.FromRgb(150, 255, 150), "Cwa", false, description: "Temperate / Dry Winter / Hot Summer"),
            new ClimateZoneInfo(_kg, Color.FromRgb(99, 199, 100), "Cwb", false, description: "Temperate / Dry Winter / Warm Summer"),
            new ClimateZoneInfo(_kg, Color.FromRgb(99, 199, 100), "Cwc", false, description: "Temperate / Dry Winter / Cold Summer"),
            new ClimateZoneInfo(_kg, Color.FromRgb(198, 255, 78), "Cfa", description: "Temperate / Without Dry Season / Hot Summer"),
            new ClimateZoneInfo(_kg, Color.FromRgb(102, 255, 51), "Cfb", description: "Temperate / Without Dry Season / Warm Summer"),
            new ClimateZoneInfo(_kg, Color.FromRgb(51, 199, 1), "Cfc", false, description: "Temperate / Without Dry Season / Cold Summer"),
            new ClimateZoneInfo(_kg, Color.FromRgb(255, 0, 254), "Dsa", false, description: "Cold (continental) / Dry Summer / Hot Summer"),
            new ClimateZoneInfo(_kg, Color.FromRgb(198, 0, 199), "Dsb", description: "Cold (continental) / Dry Summer / Warm Summer"),
            new ClimateZoneInfo(_kg, Color.FromRgb(150, 50, 149), "Dsc", description: "Cold (continental) / Dry Summer / Cold Summer"),
            new ClimateZoneInfo(_kg, Color.FromRgb(150, 100, 149), "Dsd", false, description: "Cold (continental) / Dry Summer / Very Cold Summer"),
            new ClimateZoneInfo(_kg, Color.FromRgb(171, 177, 255), "Dwa", description: "Cold (continental) / Dry Winter / Hot Summer"),
            new ClimateZoneInfo(_kg, Color.FromRgb(90, 119, 219), "Dwb", description: "Cold (continental) / Dry Winter / Warm Summer"),
            new ClimateZoneInfo(_kg, Color.FromRgb(76, 81, 181), "Dwc", false, description: "Cold (continental) / Dry Winter / Cold Summer"),
            new ClimateZoneInfo(_kg, Color.FromRgb(50, 0, 135), "Dwd", false, description: "Cold (continental) / Dry Winter / Very Cold Summer"),
            new ClimateZoneInfo(_kg, Color.FromRgb(0, 255, 255), "Dfa", description: "Cold (continental) / Without Dry Season / Hot Summer"),
            new ClimateZoneInfo(_kg, Color.FromRgb(56, 199, 255), "Dfb", description: "Cold (continental) / Without Dry Season / Warm Summer"),
            new ClimateZoneInfo(_kg, Color.FromRgb(0, 126, 125), "Dfc", description: "Cold (continental) / Without Dry Season / Cold Summer"),
            new ClimateZoneInfo(_kg, Color.FromRgb(0, 69, 94), "Dfd", false, description: "Cold (continental) / Without Dry Season / Very Cold Summer"),
            new ClimateZoneInfo(_kg, Color.FromRgb(178, 178, 178), "ET", false, description: "Polar / Tundra"),
            new ClimateZoneInfo(_kg, Color.FromRgb(104, 104, 104), "EF", false, description: "Polar / Ice Cap")
        };

        public DownloadTimeSeriesViewModel(Model.Resources.Locale locale, string loadType)
		{
			LoadType = loadType;
			Location = locale;

            // Reading .Result blocks the calling thread until the lookup completes; a failure
            // surfaces here as an exception from the constructor.
            var cz = ClimateZoneClient.Search(Longitude, Latitude).Result;

            // FirstOrDefault yields null for a code not in the list. If both lookups miss, no zone
            // is selected and the first search is not filtered by zone.
            LocalKoeppenGeigerClimateZone = KoeppenGeigerClimateZones.FirstOrDefault(x => x.Name == cz.KoeppenGeiger);
			LocalIeccClimateZone = IeccClimateZones.FirstOrDefault(x => x.Name == cz.Iecc);
            IsInsideUs = (LocalIeccClimateZone != null);

            CollectionViewSource cvs = new CollectionViewSource();
            // Outside the US only the Köppen-Geiger zones are offered; inside it, the IECC entries
            // come first.
            List<ClimateZoneInfo> source = IsInsideUs ? IeccClimateZones.Concat(KoeppenGeigerClimateZones).ToList() : KoeppenGeigerClimateZones;
            cvs.Source = source;
			// Grouping on the Group property splits the list under the IECC and Köppen-Geiger
			// headings.
			cvs.GroupDescriptions.Add(new PropertyGroupDescription("Group"));
			AllClimateZones = cvs;

			// The field is set directly, so the setter's Search call is skipped; the constructor
			// runs its own search at the end. The IECC zone is preferred when both exist.
			_selectedClimateZone = LocalIeccClimateZone ?? LocalKoeppenGeigerClimateZone;

            if (!IsInsideUs)
            {
                // Outside the US the radius becomes EarthDistance, so only the climate zone filter
                // limits the results.
                MaxDistance = EarthDistance;
            }
            // Wait blocks until the first search ends, so the dialog opens showing results, no
            // results or an error. Search catches its own exceptions.
            Search().Wait();
		}

		public ViewState State
		{
			get { return _state; }
			set
			{
				// Set returns true only when the value changes, and all four Show* flags are
				// refreshed together.
				if (Set(ref _state, value))
				{
					RaisePropertyChanged(nameof(ShowSearching));
					RaisePropertyChanged(nameof(ShowHasResults));
					RaisePropertyChanged(nameof(ShowNoResults));
					RaisePropertyChanged(nameof(ShowError));
				}
			}
		}

		public ObservableCollection<ItemViewModel> Items
		{
			get { return _items; }
			set { Set(ref _items, value); }
		}

		public ItemViewModel SelectedItem
		{
			get { return _selectedItem; }
			set { Set(ref _selectedItem, value); }
		}

		public ClimateZoneInfo SelectedClimateZone
		{
			get { return _selectedClimateZone; }
			set
			{
				// The search is started without being awaited; it reports failure through State
				// rather than by throwing.
				if (Set(ref _selectedClimateZone, value))
					Search();
			}
		}

		public bool ShowSearching { get { return State == ViewState.Searching; } }
		public bool ShowHasResults { get { return State == ViewState.HasResults; } }
		public bool ShowNoResults { get { return State == ViewState.NoResults; } }
		public bool ShowError { get { return State == ViewState.Error; } }
		public string LocationLabel { get { return Model.Resources.Locale.GetCoordinatesLabel(Location.Longitude, Location.Latitude); } }
		/// <summary>
		/// Inside the US the radius appears in whole kilometres; 320000 m reads "320km".
		/// </summary>
		public string NoResultsLabel { get
            {
                if (IsInsideUs)
                    return $"No results found within {Math.Round(MaxDistance / 1000.0)}km of the location and within the specified climate zone.";
                else
                    return "No results found within the specified climate zone.";

            } }
		public string ErrorLabel { get { return "The service is temporarily unavailable"; } }

		/// <summary>
		/// With only one code present that code is returned; with neither, the result is an empty
		/// string.
		/// </summary>
		private static string FormatClimateZone(string iecc, string koeppenGeiger)
		{
			if (!string.IsNullOrEmpty(iecc) && !string.IsNullOrEmpty(koeppenGeiger))
				return iecc + " / " + koeppenGeiger;

			if (!string.IsNullOrEmpty(koeppenGeiger))
				return koeppenGeiger;

			if (!string.IsNullOrEmpty(iecc))
				return iecc;

			return "";
		}

		float MaxDistance { get; } = 320.0f * 1000.0f; // 320 km
		int MaxResults { get; } = 32; // Maximum search results to return
		float EarthDistance { get; } = 20036.0f * 1000.0f; // Total distance to aross the earth
        bool ShiftData { get; } = true;
        /// <summary>
        /// 183 days is added on top of the one-day shift when the site and the series lie in
        /// opposite hemispheres.
        /// </summary>
        int ShiftInDays { get; } = 183; // Half a year to shift by between hemispheres

		ObvoMex.Services.TimeSeriesClient Client { get; } = new ObvoMex.Services.TimeSeriesClient(StaticHomerBase.Username, StaticHomerBase.Email, true);
        ObvoMex.Services.ClimateZoneClient ClimateZoneClient { get; } = new ObvoMex.Services.ClimateZoneClient(StaticHomerBase.Username, StaticHomerBase.Email, true);
        /// <summary>
        /// When false, Search sends no climate zone filter at all.
        /// </summary>
        bool FilterByClimateZone { get; } = true;

        public ClimateZoneInfo LocalIeccClimateZone { get; }
		public ClimateZoneInfo LocalKoeppenGeigerClimateZone { get; }
		float Longitude { get { return (float)Location.Longitude.GetInDegrees(); } }
		float Latitude { get { return (float)Location.Latitude.GetInDegrees(); } }
		private string LoadType { get; }
		private Model.Resources.Locale Location { get; }

		async System.Threading.Tasks.Task Search()
		{
			try
			{
				State = ViewState.Searching;

                string iecc = null;
                string koeppenGeigerClimateZone = null;

                // With no zone selected, both filter values stay null and the search ignores
                // climate zones.
                var currentClimateZone = SelectedClimateZone?.Name;
				if (FilterByClimateZone && currentClimateZone != null)
				{
					// Exactly one of the two filter values is set, chosen by the selected zone's
					// group.
					switch (SelectedClimateZone?.Group)
					{
                        case _kg:
                            koeppenGeigerClimateZone = currentClimateZone;
							break;
                        case _iecc:
							iecc = currentClimateZone;
							break;
                    }
                }

                // The radius, result limit and load type are fixed per dialog; only the zone
                // filter varies between searches.
                var data = await Client.Search(Longitude, Latitude, MaxDistance, MaxResults, LoadType, null, iecc, koeppenGeigerClimateZone ).ConfigureAwait(false);
                SetResults(data);
			}
			catch (LibraryHttpClientException ex)
			{
				State = ViewState.Error;
				System.Diagnostics.Trace.TraceError($"Library Service Error\n[{ex.StatusCode}] {ex.ReasonPhrase}\n{ex.Content}");
			}
			catch (Exception ex)
			{
				State = ViewState.Error;
				System.Diagnostics.Trace.TraceError($"Library Service Error\n{ex.Message}");
			}
		}

		void SetResults(List<TimeSeriesSearchResult> data)
		{
			// The first result is preselected, so confirming the dialog without clicking still
			// downloads a series. An empty list sets State to NoResults.
			var items = data.Select(x => new ItemViewModel(x));
			Items = new ObservableCollection<ItemViewModel>(items);
			SelectedItem = Items.FirstOrDefault();
			State = (Items.Count > 0) ? ViewState.HasResults : ViewState.NoResults;
		}

		async System.Threading.Tasks.Task<Result> Download(Guid id)
		{
			// The values and the metadata are fetched one after the other; the metadata supplies
			// the name, the step size and the latitude for the hemisphere check.
			var data = await Client.GetTimeSeriesData(id).ConfigureAwait(false);
			var info = await Client.ReadTimeSeries(id).ConfigureAwait(false);

			// For a southern series used at a northern site, the total shift is 1 + 183 = 184
			// days; in the same hemisphere it is 1 day.
			int extraShiftInDays = GetExtraShiftInDays(info);

			return new Result
			{
				Name = info.Name,
				TimeStepSize = info.TimeStepSize,
				Values = new List<float>(data.ShiftByDays(1 + extraShiftInDays)) // +1-day to shift from end to start of the year
			};
		}

		int GetExtraShiftInDays(TimeSeriesLibraryData data)
		{
			if (!ShiftData)
				return 0;

			// If one is northern and the other is southern hemisphere then we shift
			bool currentLatitudeIsNorth = (Latitude >= 0);
			bool dataLatitudeIsNorth = (data.Latitude >= 0);
			if (currentLatitudeIsNorth != dataLatitudeIsNorth)
				return ShiftInDays;

			return 0;
		}

		/// <summary>
		/// Returns null when the dialog is cancelled or nothing is selected. Otherwise it blocks on
		/// the download, so a download failure surfaces as an exception here.
		/// </summary>
		public static Result Show(Model.Resources.Locale locale, string loadType = "electricity:facility")
		{
			DownloadTimeSeriesViewModel vm = new DownloadTimeSeriesViewModel(locale, loadType);

			DownloadTimeSeriesWindow dlg = new DownloadTimeSeriesWindow
			{
				DataContext = vm,
				Owner = System.Windows.Application.Current.MainWindow
			};

			if (dlg.ShowDialog() != true)
				return null;

            if (vm.SelectedItem?.Data == null)
                return null;

            return vm.Download(vm.SelectedItem.Data.Id).Result;
		}

		public CollectionViewSource AllClimateZones
		{
			get
			{
				return _allClimateZones;
			}
			set
			{
				Set(ref _allClimateZones, value);
			}
		}
	}

}
