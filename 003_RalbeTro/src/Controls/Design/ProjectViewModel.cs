/*
 * Edits project-wide simulation settings: the simulation year, which is also copied into every
 * time-series load, and the number of random seeds, picked from a list of counts. Picking a count
 * rewrites the seed list through this view model's own PropertyChanged event. A lock stops the
 * programmatic index setup from doing the same. Only the constructor that takes an IObjectName
 * hooks these events and fills the count list; the parameterless constructor leaves the list
 * empty.
 */
namespace RalbeTro.Controls.Design
{
    using System.Linq;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using BelviNia.Model;
    using BelviNia.Model.Components;
    using BelviNia.Model.LoadFancy;
    using BelviNia.Model.Parameters;
    using BelviNia.Utils;
    using JalleTro;


    public class ProjectViewModel : DesignViewModel
    {
        /// <summary>
        /// True only while SetSeedCountSelectionIndex sets the index, so that change is not handled
        /// as a user's choice.
        /// </summary>
        private bool _seedCountPropertyChangedLock;
        private int _seedCountSelection;
        private List<int> _seedCountOptions = new List<int>();

        public ProjectViewModel() : base()
        {
        }
        /// <summary>
        /// Constructs the ViewModel for the general project settings.
        /// </summary>
        /// <param name="obj">Unused.</param>
        public ProjectViewModel(IObjectName obj) : base()
        {
            SimulationParameters.SystemControl.PropertyChanged += SystemControlPropertyChanged;
            SetSeedCountSelectionIndex();
            PropertyChanged += ProjectViewModel_PropertyChanged;
        }

        private void SystemControlPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Year")
                RaisePropertyChanged("SelectedYear");
            // When changing the year stops being allowed, the year is forced to 2007 through
            // SelectedYear, so the loads are updated too.
            if(e.PropertyName == "AllowProToChangeYear" && SimulationParameters.SystemControl.AllowProToChangeYear == false)
                SelectedYear = 2007;
        }

        private void ProjectViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName == "SeedCountSelectionIndex" && !_seedCountPropertyChangedLock)
            {
                SetSeedCount(SeedCountSelection);
            }
        }

        public SimulationParameters SimulationParameters { get { return ControlsViewModel.Homer.Problem.SimulationParameters; } }
        public int SelectedYear
        {
            get { return SimulationParameters.SystemControl.Year; }
            set
            {
                // Setting the same year does nothing; otherwise every TimeSeriesLoad in the
                // problem gets the new year as well.
                if (SimulationParameters.SystemControl.Year == value) return;
                SimulationParameters.SystemControl.Year = value;
                RaisePropertyChanged("SelectedYear");
                foreach (var load in ControlsViewModel.Homer.Problem.LoadFancy.OfType<TimeSeriesLoad>())
                    load.Data.Year = value;
            }
        }
        /// <summary>
        /// Thirty years, 2000 to 2029.
        /// </summary>
        public int[] ValidYears { get { return Enumerable.Range(2000, 30).ToArray(); } }

        public bool IsFrontOfTheMeter {
            get { return StaticHomerBase.ModuleManager.FrontOfTheMeter; }
        }

        public List<int> SeedCountOptions
        {
            get { return _seedCountOptions; }
            set { Set(ref _seedCountOptions, value); }
        }

        public int SeedCountSelection
        {
            // Reads the option at the stored index; after the parameterless constructor the list
            // is empty and this throws.
            get { return SeedCountOptions[SeedCountSelectionIndex]; }
        }

        private List<int> SeedCountOptionsBase
        {
            get { return new List<int> { 1, 4, 8, 16, 32 }; }
        }

        public int SeedCountSelectionIndex
        {
            get { return _seedCountSelection; }
            set { Set(ref _seedCountSelection, value); }
        }

        private void SetSeedCount(int n)
        {
            // The first existing seed becomes the base, or 0 if there is none, and it is read
            // before the clear. Seeds 7, 8 with n = 4 give 7, 8, 9, 10.
            decimal baseRandomSeed = ControlsViewModel.Homer.Problem.SimulationParameters.SystemControl.RandomSeed.IsEmpty() ? 0 : ControlsViewModel.Homer.Problem.SimulationParameters.SystemControl.RandomSeed[0];

            ControlsViewModel.Homer.Problem.SimulationParameters.SystemControl.RandomSeed.Clear();
            for (int i = 0; i < n; i++)
            {
                ControlsViewModel.Homer.Problem.SimulationParameters.SystemControl.RandomSeed.Add(i + baseRandomSeed);
            }
        }

        /// <summary>
        /// Rebuilds the options from the base counts, adds the current seed count if it is missing,
        /// and sorts. A count of 6 gives 1, 4, 6, 8, 16, 32 and index 2; a count of 0 gives index
        /// 0.
        /// </summary>
        private void SetSeedCountSelectionIndex()
        {
            _seedCountPropertyChangedLock = true;
            SeedCountOptions.Clear();
            SeedCountOptions.AddRange(SeedCountOptionsBase);
            if (!SeedCountOptions.Contains(ControlsViewModel.Homer.Problem.SimulationParameters.SystemControl.RandomSeed.Count))
            {
                SeedCountOptions.Add(ControlsViewModel.Homer.Problem.SimulationParameters.SystemControl.RandomSeed.Count);
                SeedCountOptions.Sort();
            }
            SeedCountSelectionIndex = SeedCountOptions.FindIndex(x => x == ControlsViewModel.Homer.Problem.SimulationParameters.SystemControl.RandomSeed.Count);
            _seedCountPropertyChangedLock = false;
        }
    }
}
