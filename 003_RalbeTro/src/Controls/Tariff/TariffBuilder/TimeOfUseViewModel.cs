/*
 * Holds one weekly time-of-use window: a day range and a time range, with days indexed from Monday
 * as 0 to Sunday as 6. Times are stored on 2018-01-01 with only hour and minute kept, and
 * ToTimeOfUse writes them back as a tariff period.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelviNia.Genability.Model.Tariff;
using JalleTro;

namespace RalbeTro.Controls.Tariff.TariffBuilder
{
	public class TimeOfUseViewModel : ViewModelBase
	{
		private DateTime _startTime;
		private DateTime _endTime;
		private int _startDay;
		private int _endDay;

		public TimeOfUseViewModel()
		{
			StartTime = new DateTime(2018,1,1, 0, 00, 0);
			EndTime = new DateTime(2018, 1, 1, 20, 00, 0);
			StartDay = 0;
			EndDay = 6;
		}

		public TimeOfUseViewModel(TariffTimeOfUsePeriod tou)
		{
			StartTime = new DateTime(2018, 1, 1, tou.FromHour, tou.FromMinute, 0);
			EndTime = new DateTime(2018, 1, 1, tou.ToHour, tou.ToMinute, 0);
			StartDay = tou.FromDayOfWeek;
			EndDay = tou.ToDayOfWeek;
		}

		public DateTime StartTime
		{
			get => _startTime;
			set
			{
				Set(ref _startTime, new DateTime(2018, 1, 1, value.Hour, value.Minute, 0));
			}
		}

		public DateTime EndTime
		{
			get => _endTime;
			set
			{
				var d = new DateTime(2018, 1, 1, value.Hour, value.Minute, 0);

				// A midnight end time is moved to the next day so it compares as later than any
				// start time. ToTimeOfUse still writes hour 0 and minute 0 for it.
				if (value.Hour == 0 && value.Minute == 0)
				{
					d = d.AddDays(1);
				}
					
				Set(ref _endTime, d);
			}
		}

		public int StartDay
		{
			get => _startDay;
			set => Set(ref _startDay, value);
		}

		public int EndDay
		{
			get => _endDay;
			set => Set(ref _endDay, value);
		}

		/// <summary>
		/// Days outside 0 to 6 throw here; a typical result is "Mon-Fri, 08:00-17:00".
		/// </summary>
		public string ShortString => $"{ShortDays[_startDay]}-{ShortDays[_endDay]}, {_startTime:HH:mm}-{_endTime:HH:mm}";

		public TariffTimeOfUsePeriod ToTimeOfUse(int? calendarId = 900)
		{
			return new TariffTimeOfUsePeriod
			{
				CalendarId = calendarId,
				FromDayOfWeek = StartDay,
				ToDayOfWeek = EndDay,
				FromHour = StartTime.Hour,
				ToHour = EndTime.Hour,
				FromMinute = StartTime.Minute,
				ToMinute = EndTime.Minute
			};
		}

		#region static
		/// <summary>
		/// A new list is built on every access.
		/// </summary>
		public static List<string> Days => new List<string>
		{
			"Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday", "Sunday"
		};
		/// <summary>
		/// These are the three-letter forms, such as "Mon", that ShortString uses.
		/// </summary>
		public static List<string> ShortDays => Days.Select(d => d.Substring(0,3)).ToList();
		#endregion
	}
}
