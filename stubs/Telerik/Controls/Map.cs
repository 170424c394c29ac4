// Stands in for Telerik UI for WPF (commercial, not served here): the map. RadMap shows a Web-Mercator
// view around Center at ZoomLevel, drawn as a graticule (no tile server is called), hosts information
// layers whose elements sit at their MapLayer.Location, and reports clicks as locations.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using Telerik.Windows.Controls.Map;

namespace Telerik.Windows.Controls.Map
{
    /// <summary>A point on the earth in degrees.</summary>
    public struct Location
    {
        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        /// <summary>Where this location is drawn on the map, in the map's own coordinates.</summary>
        public Point GetPoint(FrameworkElement map) => map is RadMap radMap ? radMap.ToPoint(this) : new Point(double.NaN, double.NaN);

        /// <summary>The location drawn at a point of the map, in the map's own coordinates.</summary>
        public static Location GetCoordinates(FrameworkElement map, Point point) => map is RadMap radMap ? radMap.ToLocation(point) : new Location();

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0:0.######},{1:0.######}", Latitude, Longitude);
    }

    /// <summary>The attached Location of an element of an information layer.</summary>
    public static class MapLayer
    {
        public static readonly DependencyProperty LocationProperty = DependencyProperty.RegisterAttached(
            "Location", typeof(Location), typeof(MapLayer),
            new FrameworkPropertyMetadata(new Location(), FrameworkPropertyMetadataOptions.AffectsParentArrange));

        public static Location GetLocation(DependencyObject element) => (Location)element.GetValue(LocationProperty);

        public static void SetLocation(DependencyObject element, Location value) => element.SetValue(LocationProperty, value);
    }

    /// <summary>A layer of elements placed on the map at their MapLayer.Location.</summary>
    public class InformationLayer : ItemsControl
    {
        static InformationLayer()
        {
            ItemsPanelProperty.OverrideMetadata(typeof(InformationLayer),
                new FrameworkPropertyMetadata(new ItemsPanelTemplate(new FrameworkElementFactory(typeof(LocationPanel)))));
        }
    }

    /// <summary>Arranges its children centred on their MapLayer.Location on the RadMap above it.</summary>
    public class LocationPanel : Panel
    {
        protected override Size MeasureOverride(Size availableSize)
        {
            foreach (UIElement child in InternalChildren) child.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            return new Size(double.IsInfinity(availableSize.Width) ? 0 : availableSize.Width, double.IsInfinity(availableSize.Height) ? 0 : availableSize.Height);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            var map = FindMap();
            foreach (UIElement child in InternalChildren)
            {
                var point = map == null ? new Point() : map.TranslatePoint(map.ToPoint(MapLayer.GetLocation(Container(child))), this);
                var size = child.DesiredSize;
                child.Arrange(new Rect(new Point(point.X - size.Width / 2, point.Y - size.Height), size));
            }
            return finalSize;
        }

        private static DependencyObject Container(UIElement child) =>
            child is ContentPresenter presenter && presenter.Content is DependencyObject content ? content : child;

        private RadMap FindMap()
        {
            DependencyObject current = this;
            while (current != null && !(current is RadMap)) current = VisualTreeHelper.GetParent(current);
            return current as RadMap;
        }
    }

    /// <summary>A pin: a round marker whose tip is the location it stands for.</summary>
    public class Pushpin : ContentControl
    {
        static Pushpin()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Pushpin), new FrameworkPropertyMetadata(typeof(ContentControl)));
        }

        /// <summary>
        /// Width, Height and Background are set here as local values, which outrank style setters
        /// in WPF. The default style key is the plain ContentControl's, so a Pushpin style changes
        /// none of them in this stub, unlike the Telerik pin, whose look comes from its theme
        /// style.
        /// </summary>
        public Pushpin()
        {
            Width = 20;
            Height = 30;
            Background = Brushes.OrangeRed;
            Cursor = Cursors.Hand;
        }

        protected override void OnRender(DrawingContext dc)
        {
            var w = ActualWidth;
            var h = ActualHeight;
            var pen = new Pen(Brushes.Black, 1);
            dc.DrawLine(pen, new Point(w / 2, h), new Point(w / 2, w / 2));
            dc.DrawEllipse(Background, pen, new Point(w / 2, w / 2), w / 2 - 1, w / 2 - 1);
        }
    }

    public class MapMouseRoutedEventArgs : RoutedEventArgs
    {
        public MapMouseRoutedEventArgs(RoutedEvent routedEvent, object source, Location location) : base(routedEvent, source)
        {
            Location = location;
        }

        public Location Location { get; }

        protected override void InvokeEventHandler(Delegate genericHandler, object genericTarget)
        {
            if (genericHandler is MapMouseRoutedEventHandler handler) handler(genericTarget, this);
            else base.InvokeEventHandler(genericHandler, genericTarget);
        }
    }

    public delegate void MapMouseRoutedEventHandler(object sender, MapMouseRoutedEventArgs eventArgs);
}

namespace Telerik.Windows.Controls
{
    /// <summary>A map around Center at ZoomLevel (tile size 256, zoom 0 shows the whole earth); its layers are its items.</summary>
    [ContentProperty("Items")]
    public class RadMap : ItemsControl
    {
        private const double TileSize = 256;

        public static readonly DependencyProperty CenterProperty = DependencyProperty.Register(
            "Center", typeof(Location), typeof(RadMap),
            new FrameworkPropertyMetadata(new Location(), FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnViewChanged));

        public static readonly DependencyProperty ZoomLevelProperty = DependencyProperty.Register(
            "ZoomLevel", typeof(int), typeof(RadMap),
            new FrameworkPropertyMetadata(3, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnViewChanged));

        public static readonly RoutedEvent MapMouseClickEvent = EventManager.RegisterRoutedEvent(
            "MapMouseClick", RoutingStrategy.Bubble, typeof(MapMouseRoutedEventHandler), typeof(RadMap));

        private Point? _pressedAt;

        static RadMap()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RadMap), new FrameworkPropertyMetadata(typeof(ItemsControl)));
            ItemsPanelProperty.OverrideMetadata(typeof(RadMap), new FrameworkPropertyMetadata(new ItemsPanelTemplate(new FrameworkElementFactory(typeof(Grid)))));
        }

        public RadMap()
        {
            ClipToBounds = true;
        }

        public event MapMouseRoutedEventHandler MapMouseClick
        {
            add => AddHandler(MapMouseClickEvent, value);
            remove => RemoveHandler(MapMouseClickEvent, value);
        }

        public Location Center
        {
            get => (Location)GetValue(CenterProperty);
            set => SetValue(CenterProperty, value);
        }

        public int ZoomLevel
        {
            get => (int)GetValue(ZoomLevelProperty);
            set => SetValue(ZoomLevelProperty, value);
        }

        private double WorldSize => TileSize * Math.Pow(2, Math.Max(0, ZoomLevel));

        private static void OnViewChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            foreach (var panel in FindAll<LocationPanel>(d)) panel.InvalidateArrange();
        }

        private static Point World(Location location, double worldSize)
        {
            var latitude = Math.Max(-85.05112878, Math.Min(85.05112878, location.Latitude)) * Math.PI / 180;
            var x = (location.Longitude + 180) / 360 * worldSize;
            var y = (1 - Math.Log(Math.Tan(latitude) + 1 / Math.Cos(latitude)) / Math.PI) / 2 * worldSize;
            return new Point(x, y);
        }

        internal Point ToPoint(Location location)
        {
            var world = WorldSize;
            var center = World(Center, world);
            var p = World(location, world);
            return new Point(p.X - center.X + ActualWidth / 2, p.Y - center.Y + ActualHeight / 2);
        }

        internal Location ToLocation(Point point)
        {
            var world = WorldSize;
            var center = World(Center, world);
            var x = point.X - ActualWidth / 2 + center.X;
            var y = point.Y - ActualHeight / 2 + center.Y;
            var longitude = x / world * 360 - 180;
            var n = Math.PI - 2 * Math.PI * y / world;
            var latitude = 180 / Math.PI * Math.Atan(Math.Sinh(n));
            longitude = ((longitude + 180) % 360 + 360) % 360 - 180;
            return new Location(latitude, longitude);
        }

        protected override void OnRender(DrawingContext dc)
        {
            var bounds = new Rect(RenderSize);
            dc.DrawRectangle(Background ?? new SolidColorBrush(Color.FromRgb(0xE8, 0xF0, 0xF8)), null, bounds);
            var pen = new Pen(Brushes.LightSteelBlue, 1);
            var step = ZoomLevel < 3 ? 30 : ZoomLevel < 6 ? 10 : ZoomLevel < 9 ? 1 : 0.1;
            for (var lon = -180.0; lon <= 180; lon += step)
            {
                var x = ToPoint(new Location(0, lon)).X;
                if (x >= 0 && x <= bounds.Width) dc.DrawLine(pen, new Point(x, 0), new Point(x, bounds.Height));
            }
            for (var lat = -80.0; lat <= 80; lat += step)
            {
                var y = ToPoint(new Location(lat, 0)).Y;
                if (y >= 0 && y <= bounds.Height) dc.DrawLine(pen, new Point(0, y), new Point(bounds.Width, y));
            }
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            OnViewChanged(this, default(DependencyPropertyChangedEventArgs));
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            _pressedAt = e.GetPosition(this);
        }

        /// <summary>
        /// Dragging never pans the view in this stub, unlike RadMap, which moves the map when the
        /// mouse is dragged. Here a release farther than twice the system horizontal drag distance
        /// from the press only means no click is raised.
        /// </summary>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            var point = e.GetPosition(this);
            if (_pressedAt is Point pressed && (point - pressed).Length < SystemParameters.MinimumHorizontalDragDistance * 2)
                RaiseEvent(new MapMouseRoutedEventArgs(MapMouseClickEvent, this, ToLocation(point)));
            _pressedAt = null;
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
            ZoomLevel = Math.Max(0, Math.Min(20, ZoomLevel + Math.Sign(e.Delta)));
            e.Handled = true;
        }

        private static System.Collections.Generic.IEnumerable<T> FindAll<T>(DependencyObject root) where T : DependencyObject
        {
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(root); i++)
            {
                var child = VisualTreeHelper.GetChild(root, i);
                if (child is T found) yield return found;
                foreach (var deeper in FindAll<T>(child)) yield return deeper;
            }
        }
    }
}
