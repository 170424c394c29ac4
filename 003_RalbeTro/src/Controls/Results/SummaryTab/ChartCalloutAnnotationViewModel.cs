/*
 * Computes where a callout's text sits: 8 units past the leader line's end along its slope, then
 * lowered by 8 vertically; e.g. leader 3×4 gives TextX 7.8, TextY 2.4.
 */
using System;

namespace RalbeTro.Controls.Results.SummaryTab
{
  public class ChartCalloutAnnotationViewModel
  {
    public decimal XCoordinate { get; set; }
    public decimal YCoordinate { get; set; }
    public decimal LeaderWidth { get; set; }
    public decimal LeaderHeight { get; set; }
    public string Text { get; set; }
    public decimal TextY { get => LeaderHeight + 8M * (decimal)Math.Sin(angle) - 8M; }
    public decimal TextX { get => LeaderWidth + 8M * (decimal)Math.Cos(angle); }

    private double angle { get => Math.Atan((double)LeaderHeight / (double)LeaderWidth); } 
  }
}
