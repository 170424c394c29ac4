/*
 * Edits one demand ratchet: a lookback season (start and end day), optional weekly time-of-use
 * windows, and a percent. It is built either from an existing ratchet reference, by looking up the
 * matching property, season and lookback time of use in the RateEditContext, or blank with a fresh
 * id. MakeTariffSeason, MakeTimeOfUse and MakeProperty all reuse that one Id, which keeps their
 * outputs linked.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;
using RalbeTro.Controls.Tariff.Charts;
using BelviNia.Genability.Model.Tariff;
using JalleTro;

// ReSharper disable HeapView.BoxingAllocation

namespace RalbeTro.Controls.Tariff.TariffBuilder.RateEdit
{
	public class DemandRateRatchetViewModel : ViewModelBase
	{
		/// <summary>
		/// Shared by every instance and incremented once per construction, so each new ratchet gets
		/// the next color slot.
		/// </summary>
		private static int _colorId;
		public DemandRateRatchetViewModel(string singleRatchetRef, RateEditContext context)
		{
			var (quantityKey, percent) = SplitRatchetFormulaRef(singleRatchetRef);
			// First throws when no property carries the key, so the reference must match a
			// property already in the context.
			var ratchetProperty = context.PropertiesList.First(p => p.QuantityKey == quantityKey);
			var lookbackTimeOfUse = context.LookbackTimeOfUses
				.FirstOrDefault(t => t.TouId == ratchetProperty.LookbackTimeOfUseId);
			var season = context.SeasonsList.First(s => s.SeasonId == ratchetProperty.LookbackSeasonId);

			// The lookback season id becomes the ratchet Id; Value throws if the property has no
			// lookback season.
			Id = ratchetProperty.LookbackSeasonId.Value;

			StartDate = new DateTime(2018,season.SeasonFromMonth, season.SeasonFromDay);
			EndDate = new DateTime(2018,season.SeasonToMonth, season.SeasonToDay);
			RatchetPercent = percent * 100;
			if (lookbackTimeOfUse != null)
			{
				lookbackTimeOfUse.TouPeriods
					.ForEach(tou => TimeOfUses.Add(new TimeOfUseViewModel(tou)));
			}

			ColorId = _colorId++;

			TimeOfUses.CollectionChanged += TimeOfUses_CollectionChanged;

			AddTimeOfUseCommand = new RelayCommand(AddTimeOfUse, "drr add tou");
			RemoveTouCommand = new RelayCommand(o => RemoveTimeOfUse(o as TimeOfUseViewModel), "drr remove tou");
		}

		public ObservableCollection<TimeOfUseViewModel> TimeOfUses { get; } = new ObservableCollection<TimeOfUseViewModel>();

		public DemandRateRatchetViewModel(RateEditContext context, ObservableCollection<DemandRateRatchetViewModel> ratchetViewModels = null)
		{
			StartDate = new DateTime(2018, 1, 1);
			EndDate = new DateTime(2018, 12, 31);
			RatchetPercent = 100;
			// A new ratchet needs an Id that does not collide, because this Id is later written
			// out as the season id and the time-of-use id.
			Id = GetUniqueRatchetId(context, ratchetViewModels);
			ColorId = _colorId++;

			TimeOfUses.CollectionChanged += TimeOfUses_CollectionChanged;

			AddTimeOfUseCommand = new RelayCommand(AddTimeOfUse, "drr add tou");
			RemoveTouCommand = new RelayCommand(o => RemoveTimeOfUse(o as TimeOfUseViewModel), "drr remove tou");
		}

		private void TimeOfUses_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// TimeOfUsesIsEmpty is computed, so the view only refreshes it when it is announced
			// here.
			RaisePropertyChanged("TimeOfUsesIsEmpty");
		}

		public bool TimeOfUsesIsEmpty => TimeOfUses.IsEmpty();

		public DateTime StartDate {
			get => _startDate;
			set => Set(ref _startDate, value, nameof(StartDate));
		}

		public DateTime EndDate
		{
			get => _endDate;
			set => Set(ref _endDate, value, nameof(EndDate));
		}
		
		private decimal _ratchetPercent = 100;

		public decimal RatchetPercent
		{
			get => _ratchetPercent;
			set => Set(ref _ratchetPercent, value, nameof(RatchetPercent));
		}

		private TimeOfUseViewModel _newTimeOfUseViewModel = new TimeOfUseViewModel();

		public TimeOfUseViewModel NewTimeOfUseViewModel
		{
			get => _newTimeOfUseViewModel;
			set => Set(ref _newTimeOfUseViewModel,value, nameof(NewTimeOfUseViewModel));
		}

		public ICommand AddTimeOfUseCommand { get; }
		public ICommand RemoveTouCommand { get; }
		private void RemoveTimeOfUse(TimeOfUseViewModel vm)
		{
			if (vm == null)
			{
				return;
			}
			TimeOfUses.Remove(vm);
		}

		/// <summary>
		/// The edited instance itself is added and then replaced, so further typing in the entry
		/// form no longer changes the added window.
		/// </summary>
		private void AddTimeOfUse()
		{
			TimeOfUses.Add(NewTimeOfUseViewModel);
			NewTimeOfUseViewModel = new TimeOfUseViewModel();
		}

		private int _id;

		public int Id
		{
			get => _id;
			set => Set(ref _id, value);
		}
		public int ColorId { get; }
		/// <summary>
		/// Colors wrap around: with five colors, ColorId 7 picks index 2.
		/// </summary>
		public Color Color => TariffYearViewModel.RateColors[ColorId % TariffYearViewModel.RateColors.Count];

		private bool _show = true;
		private DateTime _startDate;
		private DateTime _endDate;

		public bool Show
		{
			get => _show;
			set => Set(ref _show, value);
		}

		/// <summary>
		/// For example, 01/01-12/31 with one Mon-Fri window and RatchetPercent 80 reads
		/// "01/01-12/31: Mon-Fri, 08:00-17:00, 80%". The percent is left off when it is exactly
		/// 100.
		/// </summary>
		public string DisplayString => $"{StartDate:MM/dd}-{EndDate:MM/dd}: {string.Join("",TimeOfUses.Select(tou => (tou.ShortString + ", ")))}{(RatchetPercent != 100 ? (RatchetPercent / 100).ToString("0%") : "")}";

		#region static

		/// <summary>
		/// For "0.8*#x", the text before "*" is parsed as an invariant-culture decimal and the key
		/// starts two characters after "*", giving ("x", 0.8). Without "*", as in "#x", leading '#'
		/// characters are trimmed and the percent is 1.
		/// </summary>
		public static (string quantityKey, decimal percent) SplitRatchetFormulaRef(string singleRatchetRef)
		{
			var div = singleRatchetRef.IndexOf("*", StringComparison.Ordinal);

			decimal perc = div > 0 ? decimal.Parse(singleRatchetRef.Substring(0, div), System.Globalization.CultureInfo.InvariantCulture) : 1;

			return ((div > 0 ? singleRatchetRef.Substring(div + 2) : singleRatchetRef.TrimStart('#')), perc);
		}

		/// <summary>
		/// Draws random values below 1000 until one is used by no lookback time of use, no season
		/// and no other ratchet in the list. Null collections count as having no clash.
		/// </summary>
		private static int GetUniqueRatchetId(RateEditContext context,ObservableCollection<DemandRateRatchetViewModel> ratchetViewModels)
		{
			int rv;
			var r = new Random();
			do
			{
				rv = r.Next(1000);
			} while ((context.LookbackTimeOfUses?.Any(x => x.TouId == rv) ?? false) 
			  || (context.SeasonsList?.Any(x => x.SeasonId == rv) ?? false)
			  || (ratchetViewModels != null && ratchetViewModels.Any(vm => vm.Id == rv)));
			return rv;
		}
		#endregion

		public TariffSeason MakeTariffSeason()
		{
			return new TariffSeason
			{
				SeasonFromDay = StartDate.Day,
				SeasonFromMonth = StartDate.Month,
				SeasonToDay = EndDate.Day,
				SeasonToMonth = EndDate.Month,
				SeasonId = Id,
                SeasonName = "seasonal"
			};
		}

		/// <summary>
		/// Period ids follow list order starting at 0, and TouId equals Id, so MakeProperty's
		/// LookbackTimeOfUseId points at this time of use.
		/// </summary>
		public TariffTimeOfUse MakeTimeOfUse()
		{
			return new TariffTimeOfUse
			{
				TouId = Id,
				TouName = "On peak",
				TouType = "ON_PEAK",
				TouPeriods = new ObservableCollection<TariffTimeOfUsePeriod>(
					TimeOfUses.Select((vm, i) => new TariffTimeOfUsePeriod
					{
						TouPeriodId = i,
						FromDayOfWeek =	vm.StartDay,
						FromHour = vm.StartTime.Hour,
						FromMinute = vm.StartTime.Minute,
						ToDayOfWeek =	vm.EndDay,
						ToHour = vm.EndTime.Hour,
						ToMinute = vm.EndTime.Minute,
						CalendarId = 900,
					}))
			};
		}
		/// <summary>
		/// For Id 42 the quantity key is "ratchetDemand42". LookbackTimeOfUseId is set only when
		/// windows exist, which matches the constructor's tolerance for a missing lookback time of
		/// use.
		/// </summary>
		public TariffProperty MakeProperty(string baseCostUnit, int? lookbackIntervalQuantity)
		{
			var ratchetProperty = new TariffProperty
			{
				KeyName = "demand",
				QuantityKey = "ratchetDemand" + Id,
				Period = "ON_PEAK",
				DisplayName = "Billing Demand",
				Family = "peakDemand",
				Keyspace = "electricity",
				DataType = "DEMAND",
				PropertyTypes = "RATE_CRITERIA",
				QuantityUnit = baseCostUnit,
				LookbackQuantity = 12,
				LookbackPeriod = "BILLING_PERIOD",
				LookbackSeasonId = Id,
				LookbackTimeOfUseId = (!TimeOfUsesIsEmpty ? Id : null),
				LookbackIntervalQuantity = lookbackIntervalQuantity
			};
			return ratchetProperty;
		}
	}
}
