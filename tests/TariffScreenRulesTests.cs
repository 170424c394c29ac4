/*
 * Checks tariff-screen and library-screen helpers that need no window: weekday numbering, whether
 * a season contains a day, editing a holiday on a leap day, the unit shown for each charge type,
 * the editor chosen for each incentive type, and parsing a ratchet formula. The test that changes
 * the current culture restores it in finally.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using BelviNia.Genability.Model.Tariff;
using BelviNia.Model.Incentives;
using RalbeTro.Controls.Library.Resources;
using RalbeTro.Controls.Library.Resources.Incentives;
using RalbeTro.Controls.Tariff;
using RalbeTro.Controls.Tariff.TariffBuilder.RateEdit;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Rules of the 003 tariff and library screens that run without WPF: the weekday, season and unit
    /// rules the tariff charts and rate lists use (RalbeTro.Controls.Tariff.TariffEx), and the choice of
    /// the incentive editor by incentive type (IncentiveViewModel.Create, used by the library editor).
    /// Needs a ProjectReference to 003_RalbeTro/RalbeTro.csproj.
    /// </summary>
    public class TariffScreenRulesTests
    {
        [Fact]
        public void CorrectDayCountsFromMonday()
        {
            // CorrectDay numbers days from Monday as 0 up to Sunday as 6, unlike DayOfWeek, where
            // Sunday is 0.
            Assert.Equal(0, new DateTime(2018, 1, 1).CorrectDay()); // a Monday
            Assert.Equal(5, new DateTime(2018, 1, 6).CorrectDay());
            Assert.Equal(6, new DateTime(2018, 1, 7).CorrectDay());
        }

        [Fact]
        public void SeasonWithinOneYearIncludesBothEnds()
        {
            var summer = new TariffSeason { SeasonFromMonth = 6, SeasonFromDay = 1, SeasonToMonth = 9, SeasonToDay = 30 };
            // The from-day and the to-day are both inside, and the days just before and just after
            // are outside.
            Assert.True(summer.ContainsDay(new DateTime(2018, 6, 1)));
            Assert.True(summer.ContainsDay(new DateTime(2018, 7, 15)));
            Assert.True(summer.ContainsDay(new DateTime(2018, 9, 30)));
            Assert.False(summer.ContainsDay(new DateTime(2018, 5, 31)));
            Assert.False(summer.ContainsDay(new DateTime(2018, 10, 1)));
        }

        [Fact]
        public void SeasonAcrossNewYearWraps()
        {
            // From month 11 to month 2 the start falls after the end, so ContainsDay wraps over
            // the turn of the year: December and January are inside, March is not.
            var winter = new TariffSeason { SeasonFromMonth = 11, SeasonFromDay = 1, SeasonToMonth = 2, SeasonToDay = 28 };
            Assert.True(winter.ContainsDay(new DateTime(2018, 12, 15)));
            Assert.True(winter.ContainsDay(new DateTime(2018, 1, 10)));
            Assert.False(winter.ContainsDay(new DateTime(2018, 3, 1)));
            // A null season contains every day; ContainsDay is an extension method, so calling it
            // on null does not throw.
            Assert.True(((TariffSeason)null).ContainsDay(new DateTime(2018, 3, 1)));
        }

        [Fact]
        public void HolidayOnTheLeapDayIsSaved()
        {
            // The leap day must come back from the editor as the same timestamp string it was
            // given.
            var editor = new RalbeTro.Controls.Tariff.TariffBuilder.HolidayEditViewModel(
                new CalendarResult { EventName = "Leap day", StartDateTime = "2020-02-29T00:00:00.000Z" });
            Assert.Equal("2020-02-29T00:00:00.000Z", editor.GetHoliday().StartDateTime);
        }

        [Fact]
        public void UnitsFollowTheChargeType()
        {
            var tariff = new Tariff
            {
                Properties = new ObservableCollection<TariffProperty>
                {
                    new TariffProperty { KeyName = "demand1", QuantityKey = "demand1", QuantityUnit = "" },
                    new TariffProperty { KeyName = "kvar", QuantityKey = "kvar", QuantityUnit = "kVAR" },
                }
            };
            // Consumption charges give kWh, a monthly fixed charge gives mo, and a weekly tax
            // gives ?. Demand and quantity charges take the unit of the property whose QuantityKey
            // matches, kW when that unit is empty, and an empty string when the rate names no key.
            Assert.Equal("kWh", tariff.GetUnits(new TariffRate { ChargeType = "CONSUMPTION_BASED" }));
            Assert.Equal("mo", tariff.GetUnits(new TariffRate { ChargeType = "FIXED_PRICE", ChargePeriod = "MONTHLY" }));
            Assert.Equal("?", tariff.GetUnits(new TariffRate { ChargeType = "TAX", ChargePeriod = "WEEKLY" }));
            Assert.Equal("kW", tariff.GetUnits(new TariffRate { ChargeType = "DEMAND_BASED", QuantityKey = "demand1" }));
            Assert.Equal("kVAR", tariff.GetUnits(new TariffRate { ChargeType = "QUANTITY_BASED", QuantityKey = "kvar" }));
            Assert.Equal(string.Empty, tariff.GetUnits(new TariffRate { ChargeType = "DEMAND_BASED" }));
        }

        [Fact]
        public void IncentiveEditorMatchesTheIncentiveType()
        {
            Assert.IsType<ItcViewModel>(IncentiveViewModel.Create(new Itc()));
            Assert.IsType<MacrsViewModel>(IncentiveViewModel.Create(new Macrs()));
            Assert.IsType<ProductionBasedViewModel>(IncentiveViewModel.Create(new ProductionBased()));
            var itc = new Itc();
            // Built directly with true, the editor is read-only, wraps the same Itc instance, and
            // reports AcOrDc as false for an Itc.
            var editor = new IncentiveViewModel(itc, true);
            Assert.Same(itc, ((ItcViewModel)editor.ViewModel).Itc);
            Assert.True(editor.ReadOnly);
            Assert.False(editor.AcOrDc);
        }

        [Fact]
        public void RatchetFormulaReadsItsFactorWithAPointInAnyCulture()
        {
            var culture = CultureInfo.CurrentCulture;
            // A comma-decimal culture shows that 0.8 is still read with a point. The formula
            // splits at * into the factor and the key that follows #.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal(("ratchetDemand3", 0.8m), DemandRateRatchetViewModel.SplitRatchetFormulaRef("0.8*#ratchetDemand3"));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
