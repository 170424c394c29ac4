/*
 * View model for a line plot of results across one sensitivity dimension, with a primary and an
 * optional secondary result variable. Each change of selection calls the base Update. Redraw
 * checks the sensitivity selection before BuildLinePlot slices the sensitivity cases down to the
 * x-axis dimension, holding every other dimension at its fixed option. Build then turns each
 * variable into a LinePlotVariable of labeled points, and the legend is derived from the resulting
 * series.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using SolsaTia.Model.Utils;
using RalbeTro.Utils;
using BelviNia.Model;
using BelviNia.Model.Results;
using BelviNia.Utils;
using static RalbeTro.Controls.Results.HyperCube;
using static System.Linq.Enumerable;

namespace RalbeTro.Controls.Results.Graphics;

/// <summary>2D line plot</summary>
public class LinePlotViewModel: PlotViewModel
{
    private LinePlotVariable _linePlotPrimaryVariable = new();
    private LinePlotVariable _linePlotSecondaryVariable = new();

    private List<LegendEntry> _linePlotLegend = null!;
    private string _xAxisLabel = null!;

    private ResultVariable? _selectedPrimaryVariable;
    private ResultVariable? _selectedSecondaryVariable;

    /// <summary>
    /// Setting both selections through their properties here already calls Update for each one that
    /// changes. Variables that need a base case are left out of both lists. The secondary list also
    /// gets the NoneResultVariable entries in front, and its initial selection is the first entry
    /// whose Id is null.
    /// </summary>
    public LinePlotViewModel(SolviVelblem problem, HomerResults results)
        : base(problem, results, 1, "Line Plot")
    {
        PrimaryVariables = ResultVariables.Where(x => !x.IsBaseCaseRequied).ToList();
        SelectedPrimaryVariable = PrimaryVariables.FirstOrDefault(x => x.Id == "NetPresentCost");

        SecondaryVariables = NoneResultVariable.Concat(ResultVariables).Where(x => !x.IsBaseCaseRequied).ToList();
        SelectedSecondaryVariable = SecondaryVariables.FirstOrDefault(x => x.Id == null);
    }

    public override string Id { get; } = "LinePlot";

    public IReadOnlyList<ResultVariable> PrimaryVariables { get; }

    public ResultVariable? SelectedPrimaryVariable
    {
        get => _selectedPrimaryVariable;
        set
        {
            // Update runs only when Set reports a real change, so assigning the same variable
            // again does nothing.
            if (Set(ref _selectedPrimaryVariable, value))
            {
                Update();
            }
        }
    }

    public IReadOnlyList<ResultVariable> SecondaryVariables { get; }

    public ResultVariable? SelectedSecondaryVariable
    {
        get => _selectedSecondaryVariable;
        set
        {
            if (Set(ref _selectedSecondaryVariable, value))
            {
                Update();
            }
        }
    }

    protected override void Redraw()
    {
        ClearPlotError();

        // A non-Ok selection status shows its message instead of a plot and leaves the previously
        // built series untouched.
        if (SelectorViewModel.Status != SensitivitySelectorViewModel.SelectionStatus.Ok)
        {
            SetPlotError(GetSensitivitySelectionErrorMessage(SelectorViewModel.Status));
            return;
        }

        BuildLinePlot();
    }

    public LinePlotVariable LinePlotPrimaryVariable
    {
        get => _linePlotPrimaryVariable;
        set => Set(ref _linePlotPrimaryVariable, value);
    }

    public LinePlotVariable LinePlotSecondaryVariable
    {
        get => _linePlotSecondaryVariable;
        set => Set(ref _linePlotSecondaryVariable, value);
    }

    public string XAxisLabel
    {
        get => _xAxisLabel;
        set => Set(ref _xAxisLabel, value);
    }

    public List<LegendEntry> LinePlotLegend
    {
        get => _linePlotLegend;
        private set => Set(ref _linePlotLegend, value);
    }

    /// <summary>
    /// Returns null when the variable or its Path is missing, so such a selection produces no
    /// series. X-axis points are paired with case lists by position, and Zip stops at the shorter
    /// sequence. From each list only the first case's winner value counts, and an empty list or a
    /// missing value gives a null VariableValue.
    /// </summary>
    private LinePlotVariable? Build(ResultVariable rv, List<List<SensitivityCase>> cases, Color color)
    {
        if (rv?.Path is null)
        {
            return null;
        }

        var points = SelectorViewModel.XAxisDimension.Points
            .Zip(cases, (point, sc) => new { Point = point, SensitivityCase = sc })
            .Select(x =>
            {
               var yy = x.SensitivityCase.Select(sc => sc.Winner!.ResultSummary!.GetValue(rv.Path))
                    .Select(a => a is null ? (decimal?)null : a.SafeToDecimal()).ToList();
               var y = yy.Count > 0 ? yy[0] : null;
               var label = SensitivitySelectorViewModel.GetSensitivityValuesLabel(x.Point);
               return new LinePlotPoint
               {
                   SensitivityValue = label,
                   VariableValue = y
               };
            });

        return new LinePlotVariable
        {
            Label = rv.PlotListItemLabel,
            Color = color,
            Values = points.ToList()
        };
    }

    private void BuildLinePlot()
    {
        var dx = SelectorViewModel.XAxisDimension;

        // Pairs each dimension whose selected option is fixed with that option's index. These
        // pairs pick the slice of sensitivity cases, and To1D lays that slice out along the x-axis
        // dimension.
        var fixedDims = SelectorViewModel.Dimensions
            .Where(x => x.SelectedOption is SensitivitySelectorViewModel.FixedDimensionOption)
            .Select(x => Tuple.Create(x.Model!, ((SensitivitySelectorViewModel.FixedDimensionOption)x.SelectedOption!).Index));

        var cases = Results.SensitivityCases.GetSection(fixedDims).To1D(dx);

        if (!cases.HasAnyData1D())
        {
            SetPlotError(ErrorNoData);
            return;
        }

        XAxisLabel = SelectorViewModel.XAxisDimensionViewModel!.Name;

        // Each series gets its own fixed color. Either result may be null when Build finds no
        // variable or Path.
        LinePlotPrimaryVariable = Build(SelectedPrimaryVariable!, cases, Color.FromRgb(0x26, 0x8B, 0xD2))!;
        LinePlotSecondaryVariable = Build(SelectedSecondaryVariable!, cases, Color.FromRgb(0xCB, 0x4B, 0x16))!;

        // Legend entries come in the order primary then secondary and copy each series' color and
        // label.
        var linePlotLegend = Empty<LinePlotVariable>()
            .Concat(LinePlotPrimaryVariable.Yield())
            .Concat(LinePlotSecondaryVariable.Yield())
            .Select(x => new LegendEntry { Color = x.Color, Name = x.Label }).ToList();
        LinePlotLegend = linePlotLegend;
    }
}

/// <summary>
/// Only Color raises change notification. Label and Values are plain properties, so changes to them
/// after the series is assigned to the view model are not announced.
/// </summary>
public class LinePlotVariable: ModelBase
{
    private Color _color;
    public Color Color
    {
        get => _color;
        set => Set(ref _color, value);
    }

    public string? Label { get; set; }

    public List<LinePlotPoint>? Values { get; set; }
}

public class LinePlotPoint: ModelBase
{
    public decimal? VariableValue { get; set; }

    public string? SensitivityValue { get; set; }
}
