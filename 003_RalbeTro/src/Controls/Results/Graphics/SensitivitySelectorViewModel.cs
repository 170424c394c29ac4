/*
 * Turns each hypercube dimension into a row of choices: the x axis, the y axis, or one fixed point
 * of that dimension. It then picks defaults, checks the combination and notifies listeners. The
 * constructor wraps every HyperCube.Dimension in a nested Dimension whose options are the allowed
 * axis options followed by one FixedDimensionOption per point. After SelectDefaults, it subscribes
 * to each Dimension's PropertyChanged so that later changes raise SelectionChanged and refresh the
 * axis properties. Status reports too few dimensions for the axis count or an invalid assignment.
 * Each Dimension also precomputes six evenly spaced ticks from its first to its last point.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SolsaTia.Model.Utils;
using RalbeTro.Utils;
using BelviNia.Model;
using BelviNia.Utils;
using JalleTro;

namespace RalbeTro.Controls.Results.Graphics
{
    public class SensitivitySelectorViewModel : ViewModelBase
    {
        private int AxisN { get; }

        public SensitivitySelectorViewModel(IReadOnlyList<HyperCube.Dimension> dimensions, int axis, List<DesignCase> initialSelection = null)
        {
            AxisN = axis;
            // One X and one Y option instance are shared by every Dimension; selection checks use
            // type tests, not identity.
            var xAxisDimensionOption = new XAxisDimensionOption();
            var yAxisDimensionOption = new YAxisDimensionOption();

            var axisOptions = new List<DimensionOption>();
            // axis 0 offers only fixed values, 1 adds the x axis, and 2 or more adds both x and y.
            if (axis > 0)
            {
                axisOptions.Add(xAxisDimensionOption);
            }
            if (axis > 1)
            {
                axisOptions.Add(yAxisDimensionOption);
            }

            Dimensions = dimensions
                .Select(dimension =>
                {
                    var displayName =
                        GetCombinedDisplayName(dimension.Variables.Select(v => v.GetDisplayNameForLabel()).ToList());
                    // Each fixed option's Index is the point's position in Points, which
                    // SelectFixed(assignments) matches against.
                    var fixedOptions = dimension.Points.Select((x, ix) =>
                        new FixedDimensionOption(GetSensitivityValuesLabel(x), ix));
                    var options = axisOptions.Concat(fixedOptions).ToList();
                    return new Dimension(dimension, displayName, options);
                })
                .ToList();

            // Runs before the PropertyChanged subscription below, so setting defaults raises no
            // SelectionChanged.
            SelectDefaults(initialSelection);

            Dimensions.ForEach(x => x.PropertyChanged += OnDimensionPropertyChanged);
        }

        /// <summary>
        /// With 3 dimensions and AxisN 2, dimension 0 goes on x, 1 on y and 2 is fixed. With 1
        /// dimension and AxisN 2, only x is set and Status reports NotEnoughVariables.
        /// </summary>
        private void SelectDefaults(List<DesignCase> initialSelection)
        {
            var index = 0;
            if (Dimensions.Count > 0 && AxisN > 0)
            {
                Dimensions[0].SelectX();
                index++;
            }

            if (Dimensions.Count > 1 && AxisN > 1)
            {
                Dimensions[1].SelectY();
                index++;
            }

            // Starts after the dimensions already placed on an axis; each remaining one gets the
            // matching point from initialSelection, or its first point.
            for (var i = index; i < Dimensions.Count; i++)
            {
                if (initialSelection == null)
                {
                    Dimensions[i].SelectFixed();
                }
                else
                {
                    Dimensions[i].SelectFixed(initialSelection);
                }
            }
        }

        /// <summary>
        /// Fires for any property change on any Dimension, not only SelectedOption;
        /// SelectionChanged is raised before the axis property notifications.
        /// </summary>
        private void OnDimensionPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            SelectionChanged?.Invoke(this, EventArgs.Empty);
            RaisePropertyChanged(nameof(XAxisDimension));
            RaisePropertyChanged(nameof(XAxisDimensionViewModel));
            RaisePropertyChanged(nameof(YAxisDimension));
            RaisePropertyChanged(nameof(YAxisDimensionViewModel));
        }

        /// <summary>
        /// The count check comes first, so too few dimensions reports NotEnoughVariables even if
        /// the assignment is also invalid.
        /// </summary>
        public SelectionStatus Status
        {
            get
            {
                if (Dimensions.Count < AxisN)
                {
                    return SelectionStatus.NotEnoughVariables;
                }
                if (!IsValid)
                {
                    return SelectionStatus.InvalidSelection;
                }
                return SelectionStatus.Ok;
            }
        }

        public bool HasSensitivityItems => !Dimensions.IsEmpty();

        /// <summary>
        /// Null when no dimension is on x; if several are, only the first is returned.
        /// </summary>
        public HyperCube.Dimension XAxisDimension => Dimensions.FirstOrDefault(d => d.SelectedOption is XAxisDimensionOption)?.Model;

        public HyperCube.Dimension YAxisDimension => Dimensions.FirstOrDefault(d => d.SelectedOption is YAxisDimensionOption)?.Model;

        public Dimension XAxisDimensionViewModel => Dimensions.FirstOrDefault(d => d.SelectedOption is XAxisDimensionOption);

        public Dimension YAxisDimensionViewModel => Dimensions.FirstOrDefault(d => d.SelectedOption is YAxisDimensionOption);

        public enum SelectionStatus
        {
            Ok,
            NotEnoughVariables,
            InvalidSelection,
        }

        /// <summary>
        /// Valid means the required axes are filled and every other dimension is fixed. With AxisN
        /// 1 and two dimensions both on x, x is the first one and the second is neither x nor
        /// fixed, so the result is false. Any AxisN above 2 is never valid.
        /// </summary>
        private bool IsValid
        {
            get
            {
                var x = XAxisDimension;
                var y = YAxisDimension;
                if (AxisN == 0 &&
                    Dimensions.All(d => d.SelectedOption is FixedDimensionOption))
                {
                    return true;
                }
                if (AxisN == 1 &&
                    x != null &&
                    Dimensions.All(d => ReferenceEquals(d.Model, x) || d.SelectedOption is FixedDimensionOption))
                {
                    return true;
                }
                if (AxisN == 2 &&
                    x != null && y != null &&
                    Dimensions.All(d => ReferenceEquals(d.Model, x) || ReferenceEquals(d.Model, y) || d.SelectedOption is FixedDimensionOption))
                {
                    return true;
                }
                return false;
            }
        }

        public IReadOnlyList<Dimension> Dimensions { get; }

        public class Dimension : ModelBase
        {
            private DimensionOption _selectedOption;
            /// <summary>
            /// Five steps give six ticks, at t = 0, 0.2, …, 1.
            /// </summary>
            private const int NumberOfSteps = 5;
            private const string TickLabelFormat = "N2";
            private const int TickComponents = 2;

            public string Name { get; }

            public IReadOnlyList<DimensionOption> Options { get; }

            public DimensionOption SelectedOption
            {
                get => _selectedOption;
                set => Set(ref _selectedOption, value);
            }

            public HyperCube.Dimension Model { get; }

            public Dimension(HyperCube.Dimension model, string name, IReadOnlyList<DimensionOption> options)
            {
                Name = name;
                Model = model;
                Options = options;
                BuildTicks();
            }

            /// <summary>
            /// Sets null when the options have no x entry (AxisN 0).
            /// </summary>
            public void SelectX()
            {
                SelectedOption = Options.OfType<XAxisDimensionOption>().FirstOrDefault();
            }

            public void SelectY()
            {
                SelectedOption = Options.OfType<YAxisDimensionOption>().FirstOrDefault();
            }

            /// <summary>
            /// First() throws when the dimension has no points, since it then has no fixed options.
            /// </summary>
            public void SelectFixed()
            {
                SelectedOption = Options.OfType<FixedDimensionOption>().First();
            }

            /// <summary>
            /// Each of Model.Ids must have a DesignCase with that Name or First throws; the point
            /// is matched by exact equality, and no match falls back to the first point.
            /// </summary>
            public void SelectFixed(List<DesignCase> assignments)
            {
                var values = Model.Ids.Select(id => (decimal)assignments.First(x => x.Name == id).Value).ToArray();
                var point = new Vector(values);

                var index = Model.Points.ToList().FindIndex(x => x.Equals(point));

                if (index == -1)
                {
                    SelectFixed();
                }
                else
                {
                    SelectedOption = Options.OfType<FixedDimensionOption>().First(x => x.Index == index);
                }
            }


            public List<Tick> Ticks { get; private set; }
            public List<decimal> LowerBounds { get; private set; }
            public List<decimal> UpperBounds { get; private set; }
            public List<decimal> Steps { get; private set; }

            /// <summary>
            /// The first and last points are taken as per-component bounds. Example: one component
            /// from 0 to 10 gives step 2 and tick values 0, 2, 4, 6, 8, 10. With no points, Ticks
            /// is empty and the bounds and Steps stay null.
            /// </summary>
            private void BuildTicks()
            {
                if (Model.Points.Count == 0)
                {
                    Ticks = new List<Tick>();
                    return;
                }

                LowerBounds = Model.Points.First().ToList();
                UpperBounds = Model.Points.Last().ToList();

                Steps = LowerBounds.Zip(UpperBounds,
                    (lb, ub) => (ub - lb) / new decimal(NumberOfSteps)).ToList();

                var ticks = new List<Tick>(5);
                for (var k = 0; k <= NumberOfSteps; k++)
                {
                    var k1 = k;
                    var t = k / (double)NumberOfSteps;
                    var components = LowerBounds.Zip(Steps,
                        (x0, dx) => x0 + dx * k1).ToList();
                    ticks.Add(new Tick
                    {
                        T = t,
                        Label = GetTickLabel(components),
                        Value = components[0]
                    });
                }

                Ticks = ticks;
            }

            /// <summary>
            /// A single value uses N2; otherwise up to two components are formatted in the current
            /// culture and joined with a newline.
            /// </summary>
            private static string GetTickLabel(IList<decimal> values)
            {
                if (values.Count == 1)
                {
                    return values[0].ToString(TickLabelFormat);
                }
                return values.Take(TickComponents).Select(x => x.ToString(CultureInfo.CurrentCulture)).JoinToString("", "", "", "\n");
            }

        }

        public abstract class DimensionOption
        {
            protected DimensionOption(string name)
            {
                Name = name;
            }

            public string Name { get; }
        }

        public class XAxisDimensionOption : DimensionOption
        {
            public XAxisDimensionOption() : base(Properties.Resources.DimensionUsage_ToString_x_axis)
            {
            }
        }

        public class YAxisDimensionOption : DimensionOption
        {
            public YAxisDimensionOption() : base(Properties.Resources.DimensionUsage_ToString_y_axis)
            {
            }
        }

        /// <summary>
        /// Index points into Model.Points.
        /// </summary>
        public class FixedDimensionOption : DimensionOption
        {
            public int Index { get; }

            public FixedDimensionOption(string name, int index) : base(name)
            {
                Index = index;
            }
        }


        public event EventHandler SelectionChanged;

        /// <summary>
        /// One value gives "1.00"-style N2 text; several give a braced, comma-separated list such
        /// as {1.00, 2.50}, formatted in the current culture.
        /// </summary>
        public static string GetSensitivityValuesLabel(Vector values)
        {
            if (values.Count == 1)
            {
                return values[0].ToString("N2");
            }
            else
            {
                return values.Select(x => x.ToString("N2")).JoinToString("{", "}", "", ", ");
            }
        }

        private const int MaxVariablesInDisplayName = 2;

        /// <summary>
        /// One name is returned as is, two give {a, b}, and more give {a, b, ...}; an empty list
        /// gives {...}.
        /// </summary>
        private static string GetCombinedDisplayName(IList<string> displayNames)
        {
            switch (displayNames.Count)
            {
                case 1:
                    return displayNames.First();
                case 2:
                    return displayNames.JoinToString("{", "}", "", ", ");
                default:
                    return displayNames.Take(MaxVariablesInDisplayName).Concat(new[] { "..." })
                        .JoinToString("{", "}", "", ", ");
            }
        }
    }
}
