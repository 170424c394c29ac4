/*
 * Shows an image as a plot area with a title, axis labels and tick lists, places points over it,
 * and reports clicks back in the same coordinates. Each point's XStep and YStep are read as
 * fractions of the Plot element's size, with 0 at the left and bottom. ToScreen turns them into
 * pixel positions whenever the Points list is replaced or the control's size changes. Clicks go
 * the other way through ToData and are handed to ClickCommand, so ToScreen and ToData must stay
 * exact inverses of each other.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using RalbeTro.Utils;

namespace RalbeTro.Controls.Results.Graphics;

public partial class ImagePlot
{
    public ImagePlot()
    {
        InitializeComponent();
    }

    public static readonly DependencyProperty SourceProperty =
        DependencyProperty.Register("Source", typeof(ImageSource), typeof(ImagePlot), new PropertyMetadata(default(ImageSource)));

    public ImageSource Source
    {
        get
        {
            return (ImageSource) GetValue(SourceProperty);
        }
        set
        {
            SetValue(SourceProperty, value);
        }
    }

    private static readonly DependencyProperty PointsProperty =
        DependencyProperty.Register("Points", typeof(IList<ImagePlotPoint>), typeof(ImagePlot), new PropertyMetadata(default(IList<ImagePlotPoint>), PointsChanged));

    public IList<ImagePlotPoint> Points
    {
        get
        {
            return (IList<ImagePlotPoint>) GetValue(PointsProperty);
        }
        set
        {
            SetValue(PointsProperty, value);
        }
    }

    /// <summary>
    /// WPF calls this callback only when the Points value itself is replaced. Adding to or editing
    /// the existing list repositions nothing until a resize or a new list arrives.
    /// </summary>
    private static void PointsChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
    {
        ((ImagePlot) sender).PointsChanged();
    }

    private void PointsChanged()
    {
        UpdatePointsCoords();
    }

    /// <summary>
    /// Writes a pixel position into each point, overwriting any earlier one, and skips a null list.
    /// Before layout, Plot's ActualWidth and ActualHeight are 0, so every point lands at (0, 0)
    /// until the size-change handler runs this again.
    /// </summary>
    private void UpdatePointsCoords()
    {
        var p = Points;
        if (p == null)
        {
            return;
        }

        foreach (var point in p)
        {
            var position = new Point((double)point.XStep, (double)point.YStep);
            point.SetPosition(ToScreen(position));
        }
    }

    private static readonly DependencyProperty TitleProperty =
        DependencyProperty.Register("Title", typeof(string), typeof(ImagePlot), new FrameworkPropertyMetadata(""));

    public string Title
    {
        get
        {
            return (string) GetValue(TitleProperty);
        }
        set
        {
            SetValue(TitleProperty, value);
        }
    }

    public static readonly DependencyProperty HorizontalTicksProperty =
        DependencyProperty.Register("HorizontalTicks", typeof(IList<Tick>), typeof(ImagePlot), new PropertyMetadata(default(IList<Tick>)));

    public IList<Tick> HorizontalTicks
    {
        get
        {
            return (IList<Tick>) GetValue(HorizontalTicksProperty);
        }
        set
        {
            SetValue(HorizontalTicksProperty, value);
        }
    }

    private static readonly DependencyProperty HorizontalAxisLabelProperty =
        DependencyProperty.Register("HorizontalAxisLabel", typeof(string), typeof(ImagePlot), new FrameworkPropertyMetadata(""));

    public string HorizontalAxisLabel
    {
        get
        {
            return (string) GetValue(HorizontalAxisLabelProperty);
        }
        set
        {
            SetValue(HorizontalAxisLabelProperty, value);
        }
    }

    public static readonly DependencyProperty VerticalTicksProperty =
        DependencyProperty.Register("VerticalTicks", typeof(IList<Tick>), typeof(ImagePlot), new PropertyMetadata(default(IList<Tick>)));

    public IList<Tick> VerticalTicks
    {
        get
        {
            return (IList<Tick>) GetValue(VerticalTicksProperty);
        }
        set
        {
            SetValue(VerticalTicksProperty, value);
        }
    }

    private static readonly DependencyProperty VerticalAxisLabelProperty =
        DependencyProperty.Register("VerticalAxisLabel", typeof(string), typeof(ImagePlot), new FrameworkPropertyMetadata(""));

    public string VerticalAxisLabel
    {
        get
        {
            return (string) GetValue(VerticalAxisLabelProperty);
        }
        set
        {
            SetValue(VerticalAxisLabelProperty, value);
        }
    }

    private void OnSizeChanged(object sender, SizeChangedEventArgs args)
    {
        UpdatePointsCoords();
    }

    private static readonly DependencyProperty ClickCommandProperty =
        DependencyProperty.Register("ClickCommand", typeof(ICommand), typeof(ImagePlot), new PropertyMetadata(default(ICommand)));

    public ICommand ClickCommand
    {
        get
        {
            return (ICommand) GetValue(ClickCommandProperty);
        }
        set
        {
            SetValue(ClickCommandProperty, value);
        }
    }

    /// <summary>
    /// Does nothing when no command is set. The position is measured relative to Plot rather than
    /// the whole control, so the title and axes around it do not shift the result.
    /// </summary>
    private void OnPlotClick(object sender, MouseButtonEventArgs args)
    {
        var c = ClickCommand;
        if (c == null)
        {
            return;
        }

        var position = args.GetPosition(Plot);
        c.Execute(ToData(position));
    }

    /// <summary>
    /// Scales unit coordinates to Plot's pixels and flips Y, because screen Y grows downward: on a
    /// 200×100 plot, (0.25, 0.75) becomes (50, 25).
    /// </summary>
    private Point ToScreen(Point position)
    {
        return new Point(Plot.ActualWidth * position.X, Plot.ActualHeight * (1 - position.Y));
    }

    /// <summary>
    /// Inverse of ToScreen: pixel (50, 25) on a 200×100 plot gives back (0.25, 0.75).
    /// </summary>
    private Point ToData(Point position)
    {
        return new Point(position.X / Plot.ActualWidth, 1 - position.Y / Plot.ActualHeight);
    }
}
