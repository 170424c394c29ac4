using System;
using BelviNia.Model;

namespace RalbeTro.Controls.TimeSeries
{
    /// <summary>
    /// Modes to use for the hourly plot (time series) display mode. 
    /// Line is 0, the value a new field of this type starts with.
    /// </summary>
    public enum HourlyPlotDisplayMode
    {
        /// <summary>
        /// Display as a line plot.
        /// </summary>
        Line,
        
        /// <summary>
        /// Display as an area plot - the line plus filled in from the line to the x-axis.
        /// </summary>
        Area,
        
        /// <summary>
        /// Display as a bar plot - each data point is a bar.
        /// </summary>
        Bar
    }

    /// <summary>
    /// Provides the properties that can be modified from the hourly plots view.
    /// </summary>
    public class HourlyPlotProperties : ModelBase, ICloneable
    {
        /// <summary>
        /// Editable settings for the hourly plot: three axis labels and a display mode, each
        /// raising change notifications when set.
        /// </summary>
        private string _xAxisLabel;
        private string _y1AxisLabel;
        private string _y2AxisLabel;
        private HourlyPlotDisplayMode _displayMode;
        
        /// <summary>
        /// Creates a new instance of the hourly plot properties.
        /// </summary>
        public HourlyPlotProperties()
        {
            XAxisLabel = "";
            Y1AxisLabel = "";
            Y2AxisLabel = "";
            DisplayMode = HourlyPlotDisplayMode.Line;
        }

        /// <summary>
        /// The label for the x-axis.
        /// </summary>
        public string XAxisLabel
        {
            get => _xAxisLabel;
            set => Set(ref _xAxisLabel, value);
        }

        /// <summary>
        /// The label for the y1 or left axis.
        /// </summary>
        public string Y1AxisLabel
        {
            get => _y1AxisLabel;
            set => Set(ref _y1AxisLabel, value);
        }

        /// <summary>
        /// The label for the y2 or right axis.
        /// </summary>
        public string Y2AxisLabel
        {
            get => _y2AxisLabel;
            set => Set(ref _y2AxisLabel, value);
        }

        /// <summary>
        /// The way the time series will be displayed based on the display modes available.
        /// </summary>
        public HourlyPlotDisplayMode DisplayMode
        {
            get => _displayMode;
            set => Set(ref _displayMode, value);
        }

        /// <summary>
        /// Clones the current profile for later comparisons.
        /// </summary>
        /// <returns>The cloned profile of properties.</returns>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
