/*
 * Holds one spider-plot sample: an X ratio and its plotted Value.
 */
using BelviNia.Model;

namespace RalbeTro.Controls.Results.Graphics
{
    public class SpiderPlotPoint : ModelBase
    {
        public float Value { get; set; }

        public float X { get; set; }
    }
}
