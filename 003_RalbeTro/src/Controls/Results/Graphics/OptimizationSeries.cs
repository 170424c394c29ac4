/*
 * Holds one plotted series of optimization points, with its name, a color that can change after
 * construction, and the result summary of its first point's optimization case. LinePoints equals
 * Points unless the series type is the enum's default value.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using BelviNia.Model;
using BelviNia.Model.Results;

namespace RalbeTro.Controls.Results.Graphics
{
    public class OptimizationSeries : ModelBase
    {
        public OptimizationSeries(string name, Color color, IReadOnlyList<OptimizationSeriesPoint> points, OptimizationSeriesType type)
        {
            Name = name;
            Color = color;
            Points = points;
            // A series whose type is the default value gets an empty line-point list, while its
            // Points remain available.
            LinePoints = type != default(OptimizationSeriesType) ? Points : new List<OptimizationSeriesPoint>();
            // This is null when the series has no points.
            ResultSummary = points.FirstOrDefault()?.OptimizationCase.ResultSummary;
        }

        public string Name { get; }
        public System.Windows.Media.Color Color
        {
            get => _color;
            set => Set(ref _color, value);
        }

        public IReadOnlyList<OptimizationSeriesPoint> Points { get; }
        public IReadOnlyList<OptimizationSeriesPoint> LinePoints { get; }
        public ResultSummary ResultSummary { get; }

        #region Fields

        private Color _color;

        #endregion
    }
}
