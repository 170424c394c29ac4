/*
 * Holds the settings for a surface plot: a title, axis labels, a resolution and a colour scheme.
 * Each one is kept in a backing field and written through the base class's Set method. The
 * constructor sets defaults, and Clone returns a copy that is independent of the original.
 */
using RalbeTro.Utils;
using BelviNia.Model;
using System;

namespace RalbeTro.Controls.Results.SurfacePlot
{
    public class SurfacePlotProperties : ModelBase, ICloneable
    {
        public SurfacePlotProperties()
            : base()
        {
            this.Title = "";
            this.XAxisLabel = "";
            this.YAxisLabel = "";
            this.Resolution = 400;
            // New plots start with the Rainbow scheme, empty labels and a resolution of 400.
            this.ColorScheme = ColorScheme.Rainbow;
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

        private ColorScheme _colorScheme;
        public ColorScheme ColorScheme
        {
            get { return _colorScheme; }
            set { Set(ref _colorScheme, value); }
        }

        public object Clone()
        {
            // A shallow copy is enough because every field is either an immutable string or a
            // value type.
            return this.MemberwiseClone();
        }
    }
}
