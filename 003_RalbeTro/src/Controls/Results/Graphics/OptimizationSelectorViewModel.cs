/*
 * Builds one selectable Dimension per dimension that OptimizationHyperCube derives from the
 * problem, and tracks which option the user picks for each. Discrete dimensions offer "All" plus
 * one fixed option per label, while other dimensions also offer "Line Series" and "Optimal" ahead
 * of their labels. The three special option instances are shared by every dimension, so options
 * are matched by type rather than by identity. Every dimension starts on "All", and any later
 * property change on a dimension raises SelectionChanged and refreshes
 * LineSeriesDimensionViewModel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using SolsaTia.Model.Utils;
using BelviNia.Model;
using JalleTro;

namespace RalbeTro.Controls.Results.Graphics
{
    public class OptimizationSelectorViewModel : ViewModelBase
    {
        public OptimizationSelectorViewModel(SolviVelblem problem, HomerResults results)
        {
            var allOption = new AllDimensionOption();
            var lineSeriesOption = new LineSeriesDimensionOption();
            var optimumOption = new OptimalDimensionOption();
            var specialOptions = new DimensionOption[] {allOption, lineSeriesOption, optimumOption};
            var model = OptimizationHyperCube.GetDimensions(problem);
            Dimensions = model.Select(x =>
            {
                var name = x.Variable.GetDisplayNameForLabel();
                // Each fixed option keeps its label's position in the dimension's label list; for
                // example, the third label gets Index 2.
                var fixedOptions = x.Labels.Select((label, index) => new FixedDimensionOption(label, index));
                // Discrete dimensions get neither Line Series nor Optimal, only All followed by
                // their labels.
                var options = x.IsDiscrete
                    ? allOption.Yield().Concat(fixedOptions.Cast<DimensionOption>()).ToList()
                    : specialOptions.Concat(fixedOptions).ToList();
                return new Dimension(x, name, options);
            }).ToList();
            // Defaults are set before the handlers are attached, so the initial selection raises
            // no SelectionChanged.
            SelectDefaults();
            
            Dimensions.ForEach(x => x.PropertyChanged += OnDimensionPropertyChanged);
        }

        private void SelectDefaults()
        {
            Dimensions.ForEach(x => x.SelectAll());
        }

        private void OnDimensionPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            SelectionChanged?.Invoke(this, EventArgs.Empty);
            // LineSeriesDimensionViewModel is computed from the selections, so bindings must be
            // told to re-read it after any change.
            RaisePropertyChanged(nameof(LineSeriesDimensionViewModel));
        }

        public event EventHandler SelectionChanged;

        public SelectionStatus Status
        {
            get
            {
                var lines = Dimensions.Count(x => x.SelectedOption is LineSeriesDimensionOption);
                // Zero or one Line Series dimension is Ok; for example, two dimensions both set to
                // Line Series give InvalidSelection.
                return lines != 1 && lines != 0 ? SelectionStatus.InvalidSelection : SelectionStatus.Ok;
            }
        }

        /// <summary>
        /// Returns null when no dimension has Line Series selected.
        /// </summary>
        public Dimension LineSeriesDimensionViewModel => Dimensions.FirstOrDefault(d => d.SelectedOption is LineSeriesDimensionOption);

        public IReadOnlyList<Dimension> Dimensions { get; }

        public class Dimension : ModelBase
        {
            public Dimension(OptimizationHyperCube.Dimension model, string name, IReadOnlyList<DimensionOption> options)
            {
                Model = model;
                Name = name;
                Options = options;
            }

            public string Name { get; }
            public IReadOnlyList<DimensionOption> Options { get; }
            public OptimizationHyperCube.Dimension Model { get; }

            public DimensionOption SelectedOption
            {
                get => _selectedOption;
                set => Set(ref _selectedOption, value);
            }

            public void SelectLineSeries()
            {
                // Discrete dimensions have no Line Series option, so for them this sets
                // SelectedOption to null.
                SelectedOption = Options.FirstOrDefault(x => x is LineSeriesDimensionOption);
            }

            public void SelectAll()
            {
                SelectedOption = Options.FirstOrDefault(x => x is AllDimensionOption);
            }

            public void SelectOptimal()
            {
                SelectedOption = Options.FirstOrDefault(x => x is OptimalDimensionOption);
            }

            public void SelectFixed()
            {
                // Unlike the other selectors this uses First, so it throws
                // InvalidOperationException when the dimension has no labels.
                SelectedOption = Options.First(x => x is FixedDimensionOption);
            }

            #region Fields

            private DimensionOption _selectedOption;

            #endregion
        }

        public abstract class DimensionOption
        {
            public string Name { get; }

            protected DimensionOption(string name)
            {
                Name = name;
            }
        }

        public class AllDimensionOption : DimensionOption
        {
            public AllDimensionOption() : base("All")
            {
            }
        }

        public class LineSeriesDimensionOption : DimensionOption
        {
            public LineSeriesDimensionOption() : base("Line Series")
            {
            }
        }

        public class OptimalDimensionOption : DimensionOption
        {
            public OptimalDimensionOption() : base("Optimal")
            {
            }
        }

        public class FixedDimensionOption : DimensionOption
        {
            public FixedDimensionOption(string name, int index) : base(name)
            {
                Index = index;
            }

            public int Index { get; }
        }

        public enum SelectionStatus
        {
            Ok,
            NotEnoughVariables,
            InvalidSelection
        }
    }
}
