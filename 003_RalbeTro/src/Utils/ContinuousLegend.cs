/*
 * Draws a vertical colour-scale legend: a gradient bar built from the ColorScheme's colours, with
 * evenly spaced tick lines and formatted value labels running from Minimum at the bottom to
 * Maximum at the top. GenerateTicks feeds both MeasureOverride, which sizes the control from the
 * label text, and OnRender, which draws the bar, ticks and labels. Every display property except
 * Units calls Update on change, which invalidates measure and render so both passes rerun. The
 * snapping helpers shift odd-width strokes by half a device pixel, using the DPI that Render reads
 * once, so lines land on whole pixels.
 */
using BelviNia.Utils;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using RalbeTro.Utils;

namespace RalbeTro.Utils
{
  // Legend which shows ticked value labels alongside a gradient display bar representing these values.
  public class ContinuousLegend : Control
  {
    #region 'Constructors and Private members'

    public ContinuousLegend()
    {
      // Field initializers run before this body, so LineColor is already Black here; the frozen
      // brush and pen are then reused by every measure and render.
      LineBrush = new SolidColorBrush(LineColor);
      LineBrush.Freeze();

      LinePen = new Pen(LineBrush, LineThickness);
      LinePen.Freeze();

      // Half a device pixel in DIPs: 0.5 at 96 dpi, about 0.333 at 144 dpi.
      Snap = 0.5*Render.PixelSize;
    }

    // Tolerance used when comparing floating point values
    private const double Tolerance = 0.000001;

    // Line and text rendering colour and properties
    protected readonly Brush LineBrush;
    protected readonly Pen LinePen;
    protected readonly Color LineColor = Colors.Black;
    protected const double LineThickness = 1.0;

    protected const double TickLength = 5.0;

    protected const double TickLabelGap = 2.0;
    /// <summary>
    /// Not const because ReportRender overwrites it; both MeasureOverride and OnRender build label
    /// text at this size.
    /// </summary>
    protected double LabelSize = 9;
    protected const string LabelFormat = "N2";

    /// <summary>
    /// Moves the bar and ticks down by this amount; it starts at zero and ReportRender sets it to
    /// 30.
    /// </summary>
    protected double VerticalOffset = 0;

    protected const double BarSize = 10.0;
    protected const double TickSize = 5.0;

    #endregion

    #region 'Display Properties'

    /// <summary>
    /// Units is appended after each label, but it registers no change callback, so setting it alone
    /// does not call Update.
    /// </summary>
    public static readonly DependencyProperty UnitsProperty = DependencyProperty.Register("Units", typeof (string), typeof(ContinuousLegend), new PropertyMetadata());

    public string Units
    {
      get { return (string) GetValue(UnitsProperty); }
      set { SetValue(UnitsProperty, value); }
    }

    /// <summary>
    /// The minimum value to be displayed by the scale.
    /// </summary>
    public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof (double), typeof(ContinuousLegend), new PropertyMetadata(0.0, MinimumPropertyChanged));

    public double Minimum
    {
      get { return (double) GetValue(MinimumProperty); }
      set { SetValue(MinimumProperty, value); }
    }

    static void MinimumPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
    {
      ((ContinuousLegend) sender).Update();
    }

    /// <summary>
    /// The maximum value to be displayed by the scale.
    /// </summary>
    public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof (double), typeof(ContinuousLegend), new PropertyMetadata(1000.0, MaximumPropertyChanged));

    public double Maximum
    {
      get { return (double) GetValue(MaximumProperty); }
      set { SetValue(MaximumProperty, value); }
    }

    static void MaximumPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
    {
      ((ContinuousLegend) sender).Update();
    }

    /// <summary>
    /// The number of divisions the scale is to be divided into.
    /// </summary>
    public static readonly DependencyProperty DivisionsProperty = DependencyProperty.Register("Divisions", typeof (int), typeof(ContinuousLegend), new PropertyMetadata(10, DivisionsPropertyChanged));

    public int Divisions
    {
      get { return (int) GetValue(DivisionsProperty); }
      set { SetValue(DivisionsProperty, value); }
    }

    static void DivisionsPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
    {
      ((ContinuousLegend) sender).Update();
    }

    /// <summary>
    /// A string which describes the number format for labels in the scale.
    /// </summary>
    public static readonly DependencyProperty FormatProperty = DependencyProperty.Register("Format", typeof (string), typeof(ContinuousLegend), new PropertyMetadata("N0", FormatPropertyChanged));

    public string Format
    {
      get { return (string) GetValue(FormatProperty); }
      set { SetValue(FormatProperty, value); }
    }

    static void FormatPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
    {
      ((ContinuousLegend) sender).Update();
    }

    /// <summary>
    /// The color scheme to be used to color the bar.
    /// </summary>
    private static readonly DependencyProperty ColorSchemeProperty = DependencyProperty.Register("ColorScheme", typeof (ColorScheme), typeof(ContinuousLegend), new FrameworkPropertyMetadata(ColorScheme.Rainbow, ColorSchemeChanged));
    
    public ColorScheme ColorScheme
    {
      get { return (ColorScheme) GetValue(ColorSchemeProperty); }
      set { SetValue(ColorSchemeProperty, value); }
    }

    private static void ColorSchemeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
    {
      ((ContinuousLegend) obj).ColorSchemeChanged();
    }

    void ColorSchemeChanged()
    {
      Update();
    }

    private void Update()
    {
      InvalidateMeasure();
      InvalidateVisual();
    }
    
    #endregion

    #region 'Render and Measure Override'

    protected override Size MeasureOverride(Size constraint)
    {
      // Compute maximum text extents of tick labels, including vertical spacing
      var ticks = GenerateTicks();
      var pixelsPerDip = VisualTreeHelper.GetDpi(this).PixelsPerDip;
      var tickLabels = ticks.Select(t => new FormattedText(t.Label, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, new Typeface("Verdana"), LabelSize, LineBrush, pixelsPerDip)).ToList();
      var labelWidth = tickLabels.Max(x => x.Width);
      // Desired height is the sum of all label extents, as if stacked with no gap; OnRender
      // spreads ticks over ActualHeight instead.
      var totalHeight = tickLabels.Sum(x => x.Extent);
      // 7.0 equals TickSize plus TickLabelGap, the same offset OnRender uses to place labels to
      // the right of the bar.
      var barWidth = BarSize + 7.0 + labelWidth;
      var totalWidth = barWidth;
      // Width is rounded up to a multiple of TickSize: a label width of 30.2 gives 47.2, which
      // SnapTo turns into 50.
      return new Size(SnapTo(totalWidth, TickSize), totalHeight);
    }

    protected override void OnRender(DrawingContext drawingContext)
    {
      // Draw outer bar showing gradient
      var rect = new Rect(new Point(0, 0 + VerticalOffset), new Point(BarSize, ActualHeight + VerticalOffset));
      // With the 1-DIP pen at 96 dpi, IsOdd is true and the rectangle moves 0.5 right and down so
      // its border covers whole pixels.
      SnapRectangle(LinePen, ref rect);
      drawingContext.PushGuidelineSet(new GuidelineSet(new[] { 0, BarSize }, new[] { 0 + VerticalOffset, ActualHeight + VerticalOffset }));

      var colors = ColorScheme.Colors;
      var stops = new GradientStopCollection(colors.Count);
      // Colour i sits at offset 1 - i/count, so with 4 colours the offsets are 1, 0.75, 0.5 and
      // 0.25, and the area before the last stop repeats the last colour.
      for (var i = 0; i < colors.Count; i++) stops.Add(new GradientStop(colors[i], 1 - (double)i / colors.Count));
      // At 90 degrees offset 0 is the top and offset 1 the bottom, so the first colour sits at the
      // bottom beside Minimum.
      var brush = new LinearGradientBrush(stops, 90.0);
      drawingContext.DrawRectangle(brush, LinePen, rect);
      drawingContext.Pop(); // Pops GuidelineSet..

      // Render tick values in formatted text.
      var pixelsPerDip = VisualTreeHelper.GetDpi(this).PixelsPerDip;

      foreach (var tick in GenerateTicks())
      {
        // t runs from 0 at Minimum to 1 at Maximum, so y is flipped: t = 0 lands on the bottom
        // edge and t = 1 on the top.
        var y = (1.0 - tick.T) * ActualHeight + VerticalOffset;

        // Tick
        var begin = new Point(0, y);
        // The tick starts at the bar's left edge, crosses the bar and extends TickSize past its
        // right edge.
        var end = new Point(BarSize + TickSize, y);
        SnapLine(LinePen, ref begin, ref end);
        drawingContext.PushGuidelineSet(new GuidelineSet(new[] { 0, BarSize + TickSize }, new[] { 0 + VerticalOffset, ActualHeight + VerticalOffset }));
        drawingContext.DrawLine(LinePen, begin, end);
        drawingContext.Pop();

        // Label
        var labelText = new FormattedText(tick.Label, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, new Typeface("Verdana"), LabelSize, LineBrush, pixelsPerDip);
        // The label is centred vertically on the snapped tick and starts TickLabelGap to the right
        // of the tick's end.
        var labelY = begin.Y - labelText.Height / 2.0;
        var labelX = BarSize + TickSize + TickLabelGap;
        drawingContext.DrawText(labelText, new Point(labelX, labelY));
      }
    }

    /// <summary>
    /// Draws into a caller-supplied context; LabelSize and VerticalOffset keep the new values, so
    /// later measures and renders of this instance use them too.
    /// </summary>
    public void ReportRender(DrawingContext dc, double labelSize)
    {
      LabelSize = labelSize;
      VerticalOffset = 30;
      OnRender(dc);
    }

    #endregion

    #region 'Border/Pixel Rendering helpers'

    /// <summary>
    /// With Format "N0" and Units "kW" this gives "{0:N0} kW".
    /// </summary>
    private string TickFormatString => "{0:" + Format + "} " + Units;

    // Generates list of divisions to be drawn
    private IEnumerable<Tick> GenerateTicks()
    {
      var range = Maximum - Minimum;
      // Example: Minimum 0, Maximum 1000 and Divisions 10 give step 100 and eleven ticks at 0,
      // 100, up to 1000, with t from 0 to 1.
      var step = range/Divisions;

      // A range near zero would divide t by zero; with range and step set to 1 the loop yields one
      // tick at Minimum with t = 0.
      if (Math.Abs(range) < Tolerance)
      {
        range = 1.0;
        step = 1.0;
      }

      var x = Minimum;

      // The half-step margin keeps the tick at Maximum when repeated additions leave x slightly
      // off it, without letting in one more tick.
      while (x < Maximum + step*0.5)
      {
        var t = (x - Minimum)/range;
        yield return new Tick
        {
          T = t,
          Value = (decimal) x,
          Label = string.Format(new BelviNia.Utils.HomerNumberFormatter(), TickFormatString, x)
        };

        x += step;
      }
    }

    // Returns a 'y' value that will snap to a desired y-step-width
    // above the given 'y' value.
    private static double SnapTo(double x, double step)
    {
      // Example: 47.2 with step 5 gives 50, while 45.0000001 stays at 45 because its excess is
      // within Tolerance.
      var i = Math.Floor(x/step);
      if (x - i*step > Tolerance) i++;
      return i*step;
    }

    #region 'PIXEL RENDERING HELPERS'

    protected double Snap { get; private set; }

    protected void SnapLine(Pen pen, ref Point begin, ref Point end)
    {
      var dx = 0.0;
      var dy = 0.0;

      // Only a stroke that is not a whole multiple of two device pixels is shifted; a vertical
      // line moves in X and a horizontal one in Y.
      if (IsOdd(pen.Thickness))
      {
        if (begin.X == end.X)
          dx += Snap;

        if (begin.Y == end.Y)
          dy += Snap;
      }

      begin.X += dx;
      begin.Y += dy;

      end.X += dx;
      end.Y += dy;
    }

    protected void SnapRectangle(Pen pen, ref Rect rect)
    {
      var dx = 0.0;
      var dy = 0.0;

      // A null pen draws no border, so nothing moves; only Location changes and the size is kept.
      if (pen != null && IsOdd(pen.Thickness))
      {
        dx += Snap;
        dy += Snap;
      }


      rect.Location = new Point(rect.Left + dx, rect.Top + dy);
    }

    private static bool IsOdd(double value)
    {
      // check if multiple of 2 considering dpi.. 150% is the chosen because it
      // provides good roundtrip decimals.. 
      // ex 1.5 % 2 = 0.5 // 0.5 * in our case is 1.5*16 = 24..   24/16 = 1.5.
      double oddEven = (value*1000)%(Render.PixelSize*2 * 1000);

      // At 96 dpi a thickness of 1.0 gives 1000 % 2000 = 1000, so odd, while 2.0 gives 0, so even.
      return oddEven != 0;
    }

    #endregion
    #endregion

  }

  public static class Render
  {
    static Render()
    {
      var flags = System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic;
      // Reads the non-public static SystemParameters.Dpi by reflection once, on first use of the
      // class; PixelSize is then one device pixel in DIPs, e.g. 96/144 ≈ 0.667 at 144 dpi.
      Dpi = (int) typeof (SystemParameters).GetProperty("Dpi", flags).GetValue(null, null);
      PixelSize = 96.0/Dpi;
    }

    /// <summary>
    /// Gets the size of a pixel.
    /// </summary>
    public static double PixelSize { get; private set; }

    /// <summary>
    /// Gets the Dpi (dots per inch) configured by Windows display settings.
    /// </summary>
    public static int Dpi { get; private set; }
  }
}
