/*
 * Holds the load page: an average load figure, a peak month and a default load profile. Picking a
 * profile refreshes its display text. When a synthetic load with the same name exists, it also
 * overwrites AnnualAverageLoad with a value derived from that profile, replacing any figure typed
 * earlier. AnnualAverageLoad is range-checked on every assignment; the other two setters raise
 * text notices only on change.
 */
using System;
using System.Linq;
using Wizards;
using BelviNia.Model;
using BelviNia.Utils;
using BelviNia.Model.Loads;
using LoadFancy = BelviNia.Model.LoadFancy;
using RalbeTro.Properties;

namespace RalbeTro.Controls.Wizard.Step {

    public class LoadStepViewModel : WizardStepViewModel {

        private decimal _annualAverageLoad;
        private LoadFancy.PeakMonth _peakMonth;
        private WizardBase.LoadProfile _defaultProfile;

        /// <summary>
        /// AnnualAverageLoad is not set directly. It keeps its initial 0 unless the DefaultProfile
        /// assignment changes the profile and finds a matching synthetic load.
        /// </summary>
        public LoadStepViewModel() {
            PeakMonth = LoadFancy.PeakMonth.None;
            DefaultProfile = WizardBase.LoadProfile.Residential;
        }

        public decimal AnnualAverageLoad {
            get { return _annualAverageLoad; }
            set {
                Set(ref _annualAverageLoad, value);
                SetErrors(ValidationUtils.CheckMinMaxStrict(_annualAverageLoad, 0, 1000000, Resources.LoadStepViewModel_AnnualAverageLoad), nameof(AnnualAverageLoad));
            }
        }

        public LoadFancy.PeakMonth PeakMonth {
            get { return _peakMonth; }
            set {
                if(Set(ref _peakMonth, value)) {
                    RaisePropertyChanged(nameof(PeakMonthText));
                }
            }
        }

        public WizardBase.LoadProfile DefaultProfile {
            get { return _defaultProfile; }
            set {
                if(Set(ref _defaultProfile, value)) {
                    RaisePropertyChanged(nameof(DefaultProfileText));

                    // Synthetic load names are compared with the resource text for the profile, so
                    // a match needs those strings to be equal. FirstOrDefault gives null when
                    // nothing matches, which leaves AnnualAverageLoad untouched.
                    var syntheticLoad = LoadFancy.DefaultSyntheticLoad.SyntheticLoads.FirstOrDefault(x => x.Name == DefaultProfileText);
                    if(syntheticLoad != null) {
                        // Takes the mean of the weekday typical loads times 24, rounded to two
                        // places: a mean of 1.237 gives 29.688, stored as 29.69. Going through the
                        // property also re-runs its range check.
                        AnnualAverageLoad = Math.Round((decimal)syntheticLoad.TypicalLoadsForWeekdays.Average() * 24, 2);
                    }
                }
            }
        }
    
        public string PeakMonthText {
            get {
                switch(PeakMonth) {
                    case LoadFancy.PeakMonth.None:
                        return Resources.LoadStepViewModel_PeakMonthText_None;
                    case LoadFancy.PeakMonth.January:
                        return Resources.LoadStepViewModel_PeakMonthText_January;
                    case LoadFancy.PeakMonth.July:
                        return Resources.LoadStepViewModel_PeakMonthText_July;
                    // Only None, January and July have text; any other PeakMonth value throws when
                    // the text is read.
                    default: throw new InvalidOperationException();
                }
            }
        }

        public string DefaultProfileText {
            get {
                switch(DefaultProfile) {
                    case WizardBase.LoadProfile.Commercial:
                        return Resources.LoadStepViewModel_DefaultProfileText_Commercial;
                    case WizardBase.LoadProfile.Residential:
                        return Resources.LoadStepViewModel_DefaultProfileText_Residential;
                    case WizardBase.LoadProfile.Community:
                        return Resources.LoadStepViewModel_DefaultProfileText_Community;
                    case WizardBase.LoadProfile.Industrial:
                        return Resources.LoadStepViewModel_DefaultProfileText_Industrial;
                    default: throw new InvalidOperationException();
                }
            }
        }

        public override bool ReadyForNext => true;
    }
}
