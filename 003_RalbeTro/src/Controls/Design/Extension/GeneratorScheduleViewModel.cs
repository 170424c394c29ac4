/*
 * Keeps a GeneratorSchedule's Configurations string and an editable list of rows in step. The
 * string holds comma-separated runs of 0 and 1, one run per configuration. On construction each
 * run is padded to 20 characters and parsed into a row. Afterwards any row change or list change
 * writes the whole string back and renumbers the rows from 1. Column names come from the problem's
 * generator abbreviations, or from plain numbers in library view. Outside library view the names
 * refresh when generators are added, removed or renamed.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using BelviNia.Extensions;
using BelviNia.Model;
using BelviNia.Utils;

// ReSharper disable once CheckNamespace
namespace RalbeTro.Controls.Design.Extension
{
    public class GeneratorScheduleViewModel : ParameterViewModel
    {
        readonly GeneratorSchedule _schedule;
        private IList<string> _generatorNames;

        public GeneratorScheduleViewModel() { }

        public GeneratorScheduleViewModel(GeneratorSchedule schedule, Homer homer, bool inLibraryView)
        {
            _schedule = schedule;
            ScheduleItems = new ObservableCollection<GeneratorScheduleItem>();

            var i = 1;
            // For example, "101,01" is padded to two 20-character runs and gives rows 1 and 2. Any
            // character other than '0' counts as on.
            foreach (var config in CleanupStringLength(schedule.Configurations).Split(new []{','}))
            {
                var item = new GeneratorScheduleItem { Number = i++ };
                for (var j = 0; j < config.Length; j++)
                    item.Generators[j] = config[j] != '0';
                item.PropertyChanged += (sender, args) => ScheduleChanged();
                ScheduleItems.Add(item);
            }
            // Rows added later get the same change hook as the parsed ones, so rows added from the
            // view also write the string back.
            ScheduleItems.CollectionChanged += (sender, args) =>
            {
                ScheduleChanged();
                if (args.NewItems == null) return;
                foreach (var item in args.NewItems)
                    if ((item as GeneratorScheduleItem) is { } i) i.PropertyChanged += (o, eventArgs) => ScheduleChanged();
            };

            if (ScheduleItems.Count == 0) return;

            UpdateGeneratorNames(homer?.Problem, inLibraryView);
            // In library view nothing subscribes to the problem's generators, and the names stay
            // numeric.
            if (inLibraryView) return;

            homer.Problem.Generators.ChildrenPropertyChanged(delegate(object sender, PropertyChangedEventArgs args)
            {
                if (args.PropertyName == nameof(BelviNia.Model.Components.Generator.Abbreviation))
                    UpdateGeneratorNames(homer.Problem, false);
            });
            homer.Problem.Generators.CollectionChanged += (sender, args) =>
            {
                // When generators change, each row is topped up toward 20 slots before the names
                // are refreshed.
                var count = 20;
                foreach (var schedule in ScheduleItems)
                    if (schedule.Generators.Count < count)
                        for (var i = 0; i < count - schedule.Generators.Count; i++)
                            schedule.Generators.Add(false);
                UpdateGeneratorNames(homer.Problem, false);
            };
        }

        /// <summary>
        /// Serializes each row as one '1' or '0' per slot and joins the rows with commas. Rows are
        /// renumbered in list order, so deleting row 2 of 3 turns row 3 into 2. A renumber raises
        /// the row's change event and re-enters this method. The nested pass sets every number, so
        /// the outer pass then finds no differences.
        /// </summary>
        void ScheduleChanged()
        {
            var configs = new List<string>();
            var i = 1;
            foreach (var item in ScheduleItems)
            {
                var config = new StringBuilder();
                foreach (var gen in item.Generators)
                    config.Append(gen ? '1' : '0');
                configs.Add(config.ToString());
                item.Number = i++;
            }
            _schedule.Configurations = string.Join(",", configs);
        }

        public ObservableCollection<GeneratorScheduleItem> ScheduleItems { get; private set; }

        public IList<string> GeneratorNames
        {
            get => _generatorNames;
            private set => Set(ref _generatorNames, value);
        }

        public string ToolTip => _schedule.ToolTip;
        public string Description => _schedule.Description;

        void UpdateGeneratorNames(BelviNia.Model.SolviVelblem problem, bool inLibraryView)
        {
            // In library view the names are 1 to n, where n is the length of the first stored run.
            // For example, "1100,0011" gives "1" through "4".
            GeneratorNames = inLibraryView 
                ? Enumerable.Range(1, _schedule.Configurations.Split(',').First().Length).Select(i => i.ToString()).ToList() 
                : problem.Generators.Select(generator => generator.Abbreviation).ToList();
        }

        private string CleanupStringLength(string configs)
        {
            var build = new List<string>();

            // PadRight only lengthens, so runs already 20 characters or longer are kept as they
            // are.
            foreach (var config in configs.Split(',')) build.Add(config.PadRight(20, '0'));

            return string.Join(",", build);
        }
    }
}
