/*
 * Builds the selection state for plotting optimization results: each decision dimension from
 * OptimizationHyperCube.GetDimensions gets a wrapper listing the roles it may take (x-axis,
 * y-axis, or fixed at one of its values). The constructor picks defaults and then subscribes to
 * every wrapper, so later role changes raise SelectionChanged and refresh the axis properties.
 * Status, XAxisIndex and YAxisIndex let a chart decide whether it can draw and which dimensions
 * form its axes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RalbeTro.Utils;
using BelviNia.Model;
using BelviNia.Utils;
using JalleTro;

namespace RalbeTro.Controls.Results.Graphics
{
    public class OptimizationSurfaceSelectorViewModel : ViewModelBase
    {
        public enum SelectionStatus
        {
            Ok,
            NotEnoughVariables,
            InvalidSelection
        }

        /// <summary>
        /// A dimension's role is set by its option's runtime type; Name is the text shown for the
        /// choice.
        /// </summary>
        public abstract class DimensionOption
        {
            public string Name { get; }

            protected DimensionOption(string name)
            {
                Name = name;
            }
        }

        public class XAxisDimensionOption : DimensionOption
        {
            public XAxisDimensionOption() : base("x-axis")
            {
            }
        }

        public class YAxisDimensionOption : DimensionOption
        {
            public YAxisDimensionOption() : base("y-axis")
            {
            }
        }

        public class FixedDimensionOption : DimensionOption
        {
            /// <summary>
            /// Position in the dimension's Labels, and so also in Points for numeric dimensions,
            /// since both come from the same sorted distinct Values list.
            /// </summary>
            public int Index { get; }

            public FixedDimensionOption(string name, int index) : base(name)
            {
                Index = index;
            }
        }

        /// <summary>
        /// Wraps one hypercube dimension with its selectable options, the current choice, and axis
        /// ticks computed once at construction.
        /// </summary>
        public class Dimension : ModelBase
        {
            private DimensionOption _selectedOption;

            public string Name { get; }
            public IReadOnlyList<DimensionOption> Options { get; }
            public OptimizationHyperCube.Dimension Model { get; }

            public DimensionOption SelectedOption
            {
                get { return _selectedOption; }
                set { Set(ref _selectedOption, value); }
            }

            public Dimension(OptimizationHyperCube.Dimension model, string name, IReadOnlyList<DimensionOption> options)
            {
                Model = model;
                Name = name;
                Options = options;

                BuildTicks();
            }

            public void SelectXAxis()
            {
                // Discrete dimensions have no axis options, so this sets SelectedOption to null
                // for them.
                SelectedOption = Options.FirstOrDefault(x => x is XAxisDimensionOption);
            }

            public void SelectYAxis()
            {
                SelectedOption = Options.FirstOrDefault(x => x is YAxisDimensionOption);
            }

            public void SelectFixed()
            {
                // Throws if there is no fixed option. GetDimensions keeps only variables with at
                // least two values, so every dimension it returns has at least two.
                SelectedOption = Options.First(x => x is FixedDimensionOption);
            }

            public bool IsXAxis => SelectedOption is XAxisDimensionOption;
            public bool IsYAxis => SelectedOption is YAxisDimensionOption;
            public bool IsFixed => SelectedOption is FixedDimensionOption;

            public decimal? SelectedValue
            {
                get
                {
                    var o = SelectedOption as FixedDimensionOption;
                    // Discrete dimensions have no Points, so they return null even when fixed.
                    return o is null || Model.IsDiscrete ? null : Model.Points[o.Index];
                }
            }

            /// <summary>
            /// Five steps give six ticks, both bounds included.
            /// </summary>
            private const int NumberOfSteps = 5;
            private const string TickLabelFormat = "N2";

            public List<Tick> Ticks { get; private set; }
            public decimal LowerBound { get; private set; }
            public decimal UpperBound { get; private set; }
            public decimal Step { get; private set; }

            private void BuildTicks()
            {
                if (Model.IsDiscrete || Model.Points.Count == 0)
                {
                    Ticks = new List<Tick>();
                    return;
                }

                LowerBound = Model.Points.First();
                UpperBound = Model.Points.Last();
                // Example: points 10..20 give Step 2 and ticks 10, 12, 14, 16, 18, 20.
                Step = (UpperBound - LowerBound) / NumberOfSteps;

                var ticks = new List<Tick>(NumberOfSteps);
                foreach (var i in Enumerable.Range(0, NumberOfSteps + 1))
                {
                    // T is the normalized position of the tick along the axis: 0, 0.2, …, 1.
                    var l = i / (double)NumberOfSteps;
                    var v = (LowerBound + Step * i);
                    ticks.Add(new Tick
                    {
                        T = l,
                        Label = GetTickLabel(v),
                        Value = v
                    });
                }

                Ticks = ticks;
            }

            private static string GetTickLabel(decimal value)
            {
                return value.ToString(TickLabelFormat);
            }
        }

        /// <summary>
        /// Returns the index of model within <see cref="Dimensions"/>.
        /// </summary>
        /// <param name="model"></param>
        /// <returns>-1 if not found.</returns>
        private int GetIndex(Dimension model)
        {
            // Compares by reference, so a null argument (no dimension in that role) gives -1.
            foreach (var i in Enumerable.Range(0, Dimensions.Count))
            {
                if (ReferenceEquals(model, Dimensions[i]))
                    return i;
            }

            return -1;
        }

        public OptimizationSurfaceSelectorViewModel(SolviVelblem problem, HomerResults results)
        {
            // All numeric dimensions share the same two axis option instances. Roles are checked
            // by type, so sharing does not mix them up.
            var specialOptions = new DimensionOption[]{new XAxisDimensionOption(), new YAxisDimensionOption() };
            var modelDimensions = OptimizationHyperCube.GetDimensions(problem);
            Dimensions = modelDimensions.Select(x =>
            {
                var name = x.Variable.GetDisplayNameForLabel();
                var fixedOptions = x.Labels.Select((label, index) => new FixedDimensionOption(label, index));
                // Discrete dimensions get only fixed options, so only numeric dimensions can be
                // placed on an axis.
                var options = x.IsDiscrete ? fixedOptions.Cast<DimensionOption>().ToList() 
                                             : specialOptions.Concat(fixedOptions).ToList();
                return new Dimension(x, name, options);
            }).ToList();
            // Defaults are chosen before the handlers are attached, so setting them raises no
            // SelectionChanged.
            SelectDefaults();

            Dimensions.ForEach(x => { x.PropertyChanged += OnDimensionPropertyChanged; });
        }

        /// <summary>
        /// Invoked whenever the selection changes. It is not invoked when the selection is invalid.
        /// </summary>
        public event EventHandler SelectionChanged;
        
        /// <summary>
        /// Determines whether the currently selected type of chart can visualize the current selection.
        /// </summary>
        public SelectionStatus Status
        {
            get
            {
                // With fewer than two dimensions there cannot be separate x and y axes.
                if (Dimensions.Count < 2)
                    return SelectionStatus.NotEnoughVariables;

                var x = Dimensions.Count(d => d.SelectedOption is XAxisDimensionOption);
                var y = Dimensions.Count(d => d.SelectedOption is YAxisDimensionOption);
                // Exactly one dimension must hold each axis. Two numeric dimensions on x, or none
                // on y, make the selection invalid.
                if (x != 1 || y != 1)
                    return SelectionStatus.InvalidSelection;

                return SelectionStatus.Ok;
            }
        }

        public Dimension XAxisDimensionViewModel => Dimensions.FirstOrDefault(d => d.SelectedOption is XAxisDimensionOption);
        /// <summary>
        /// Index into Dimensions, or -1 when no dimension holds the x-axis.
        /// </summary>
        public int XAxisIndex => GetIndex(XAxisDimensionViewModel);

        public Dimension YAxisDimensionViewModel => Dimensions.FirstOrDefault(d => d.SelectedOption is YAxisDimensionOption);
        public int YAxisIndex => GetIndex(YAxisDimensionViewModel);

        public IReadOnlyList<Dimension> Dimensions { get; }

        private void OnDimensionPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            // Any property change on any dimension raises this event; Status is not checked first.
            SelectionChanged?.Invoke(this, EventArgs.Empty);

            RaisePropertyChanged(nameof(XAxisDimensionViewModel));
            RaisePropertyChanged(nameof(YAxisDimensionViewModel));
        }

        private void SelectDefaults()
        {
            foreach (var x in Dimensions)
                x.SelectFixed();
                
            // First every dimension is fixed. Then the first numeric dimension takes the x-axis.
            Dimensions.FirstOrDefault(d => d.IsFixed && d.Options.Any(option => option is XAxisDimensionOption))?.SelectXAxis();
            // The x-axis dimension is no longer fixed, so this picks the second numeric dimension.
            // With only one numeric dimension, y stays unassigned and Status is InvalidSelection.
            Dimensions.FirstOrDefault(d => d.IsFixed && d.Options.Any(option => option is YAxisDimensionOption))?.SelectYAxis();
        }
    }
}
