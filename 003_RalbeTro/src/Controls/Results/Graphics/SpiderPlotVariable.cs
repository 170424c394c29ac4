/*
 * Holds one spider-plot line: its label, its drawing colour and its samples, which the view model
 * sorts by X.
 */
using System.Collections.Generic;
using System.Windows.Media;
using BelviNia.Model;

namespace RalbeTro.Controls.Results.Graphics
{
    public class SpiderPlotVariable : ModelBase
    {
        public Color Color { get; set; }
        public string Label { get; set; }
        public List<SpiderPlotPoint> Values { get; set; }
    }
}
