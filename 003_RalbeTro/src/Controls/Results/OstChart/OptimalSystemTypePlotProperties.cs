/*
 * Holds the settings for an optimal-system-type plot: a title, two axis labels, a resolution and a
 * drawing mode. Each one is kept in a backing field and written through the base class's Set
 * method. The constructor fills in defaults, and Clone returns a copy that can be edited without
 * changing the original.
 */
using BelviNia.Model;
using SelnoVel.Reporting.Plots;
using System;

namespace RalbeTro.Controls.Results.OstChart
{
    public class OptimalSystemTypePlotProperties : ModelBase, ICloneable
    {
        public OptimalSystemTypePlotProperties()
            : base()
        {
            // Labels start as empty strings rather than null, and the default resolution is 400.
            this.Title = "";
            this.XAxisLabel = "";
            this.YAxisLabel = "";
            this.Resolution = 400;
            this.DrawingMode = OptimalSystemTypePlotDrawingMode.OSTAnnotation;
        }

        private string _title;
        public string Title
        {
            get { return _title; }
            set { Set(ref _title, value); }
        }

        private string _xAxisLabel;
        public string XAxisLabel
        {
            get { return _xAxisLabel; }
            set { Set(ref _xAxisLabel, value); }
        }

        private string _yAxisLabel;
        public string YAxisLabel
        {
            get { return _yAxisLabel; }
            set { Set(ref _yAxisLabel, value); }
        }

        private int _resolution;
        public int Resolution
        {
            get { return _resolution; }
            set { Set(ref _resolution, value); }
        }

        private OptimalSystemTypePlotDrawingMode _drawingMode;
        public OptimalSystemTypePlotDrawingMode DrawingMode
        {
            get { return _drawingMode; }
            set { Set(ref _drawingMode, value); }
        }

        public object Clone()
        {
            // MemberwiseClone makes a shallow copy, which is enough here because every field is a
            // string, int or enum, so the copy shares no mutable state with the source.
            return this.MemberwiseClone();
        }
    }
}
