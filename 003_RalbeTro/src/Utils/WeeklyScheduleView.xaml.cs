using System;  
using System.Collections.Generic;  
using System.Windows;  
using System.Windows.Controls;  
using System.Windows.Input;  
using System.Windows.Media;  
using System.Windows.Shapes;  
  
namespace RalbeTro.Utils  
{  

    /// <summary>  
    /// A schedule grid of 24 hourly rows against two columns per month, the wider one for  
    /// weekdays and the narrower one for weekends. Each cell holds a category index that is  
    /// shown with the matching brush of CategoryBrushes. Clicking or dragging with the left  
    /// button fills cells with the current Category, limited by Week to weekdays, weekends or  
    /// both. ItemsChangedEvent is raised after each release of the left button.  
    /// </summary>  
    public partial class WeeklyScheduleView : UserControl
    {
        #region Class Private Variables   
  
        /// <summary>
        /// The 00:00 and 23:00 labels, kept so LocationQue can keep them shown as the fixed ends of
        /// the hour axis.
        /// </summary>
        private readonly TextBlock _firstHour;  
        private readonly TextBlock _lastHour;  
        /// <summary>
        /// Box under the mouse at the left button press. It is non-null only while a drag is in
        /// progress, and MouseMove paints only then.
        /// </summary>
        private Rectangle _start;
        private double _rectangleStroke = 0.1;
        private double _rectangleStrokeHighlight = 0.75;
        /// <summary>
        /// Reverse of CategoryBrushes, keyed by brush instance. A release reads every box's Fill
        /// back through this map; a Fill that is not one of the current brushes leaves its item as it was.
        /// </summary>
        private readonly Dictionary<Brush, int> _brushToInt = new Dictionary<Brush, int>();
        #endregion  
  
        #region Constructor  
  
        /// <summary>  
        /// Initialises a new instance of the WeeklyScheduleView class  
        /// </summary>  
        public WeeklyScheduleView()  
        {  
            InitializeComponent();  
            // Holds 24 arrays, one per box column (month times two, plus one for the weekend box),
            // each holding 24 hours, all set to category 0. Items is set before CategoryBrushes,
            // so OnItemsChanged returns early here.
            Items = new List<int[]> { new int[24], new int[24], new int[24], new int[24], new int[24],   
                new int[24], new int[24], new int[24], new int[24], new int[24], new int[24], new int[24],  
                new int[24], new int[24], new int[24], new int[24], new int[24], new int[24], new int[24],  
                new int[24], new int[24], new int[24], new int[24], new int[24] };  
            Category = 0;  
            // This builds _brushToInt now. Its repaint finds no boxes yet, so each box takes
            // CategoryBrushes[0] when it is created below.
            CategoryBrushes = new Brush[] { Brushes.Aqua };  
            Week = WeekChoice.Full;  
  
            // 24 hour rows, one more for the month labels  
            for (var row = 0; row < 24; row++)  
                YearGrid.RowDefinitions.Add(new RowDefinition());  
            YearGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25) });  
  
            // 24 columns, one more for the hour labels  
            YearGrid.ColumnDefinitions.Add(new System.Windows.Controls.ColumnDefinition { Width = new GridLength(40) });  
            for (var i = 1; i < 25; i++)  
            {  
                var col = new System.Windows.Controls.ColumnDefinition();  
                // Grid column i holds box column i - 1. Even box columns are weekdays at width 5*,
                // odd ones are weekends at 2*.
                if (isWeekday(i - 1))  
                    col.Width = new GridLength(5, GridUnitType.Star);  
                else  
                    col.Width = new GridLength(2, GridUnitType.Star);  
                YearGrid.ColumnDefinitions.Add(col);  
            }  
  
            // Add the clickable boxes  
            for (var row = 0; row < 24; row++)  
                for (var column = 1; column < 25; column++)  
                {  
                    var r = new Rectangle();  
                    r.SetValue(Grid.RowProperty, row);  
                    r.SetValue(Grid.ColumnProperty, column);  
                    r.Stroke = Brushes.Black;  
                    r.StrokeThickness = _rectangleStroke;  
                    r.IsHitTestVisible = true;  
                    r.Fill = CategoryBrushes[0];  
                    // X is the hour and Y the box column, the order Items is indexed in:
                    // Items[Y][X]. Example: the weekend box of March at 14:00 sits in grid column
                    // 6 and gets (14, 5).
                    r.Tag = new Point(row, column - 1);
                    r.SnapsToDevicePixels = true;
                    YearGrid.Children.Add(r);  
                }  
  
            // Hour labels  
            for (var row = 0; row < 24; row++)  
            {  
                var r = new TextBlock  
                {  
                    Text = row.ToString("D2") + ":00",  
                    Tag = row
                };  
                r.SetValue(Grid.RowProperty, row);  
                // The two-row span gives the text room, and the -7 top margin lifts it onto the
                // top edge of its hour row.
                r.SetValue(Grid.RowSpanProperty, 2);  
                r.SetValue(Grid.ColumnProperty, 0);  
                r.VerticalAlignment = VerticalAlignment.Top;  
                // Only the first and last hours are shown until the mouse is over a box.
                r.Visibility = (0 == row || 23 == row ? Visibility.Visible : Visibility.Collapsed);  
                r.FontWeight = FontWeights.Bold;  
                r.Padding = new Thickness(0);  
                r.Margin = new Thickness(2, -7, 3, 0);  
                YearGrid.Children.Add(r);  
                if (row == 0)
                    _firstHour = r;
                if (row == 23)
                    _lastHour = r;
            }  
  
            // Month labels  
            for (var column = 0; column < 12; column++)  
            {  
                var r = new TextBlock  
                {  
                    Text = Month(column),  
                    HorizontalAlignment = HorizontalAlignment.Center,  
                    Tag = column
                };  
                r.SetValue(Grid.RowProperty, 24);  
                // Each month label spans its weekday and weekend columns: month m sits at grid
                // column 1 + 2m.
                r.SetValue(Grid.ColumnProperty, 1 + column * 2);  
                r.SetValue(Grid.ColumnSpanProperty, 2);  
                YearGrid.Children.Add(r);  
            }  
        } //constructor  
  
        /// <summary>  
        /// Height reserved for the title: 26 when a title is set, otherwise 3  
        /// </summary>  
        public int TitleHeight
        {  
            get  
            {  
                if (Title != null)  
                    return 26;  
                else  
                    return 3;  
            }  
        }  

        /// <summary>  
        /// Sets colours for selection graphical feedback  
        /// </summary>  
        /// <param name="hit">The hit test result under the mouse</param>  
        private void LocationQue(HitTestResult hit)
        {  
            if (!(hit?.VisualHit is Rectangle rectangle)) return;  
            var loc = ((Point)rectangle.Tag);  
            // Despite the names, row is the month (box column / 2) and col is the hour.
            var row = (int)loc.Y / 2;  
            var col = (int)loc.X;  
  
            foreach (var o in YearGrid.Children)  
            {  
                if (o is TextBlock)  
                {  
                    var r = o as TextBlock;  
                    // Month labels are the only TextBlocks in row 24, and hour labels the only
                    // ones in column 0.
                    if ((int)r.GetValue(Grid.RowProperty) == 24)  
                        r.FontWeight = (int)r.Tag == row ? FontWeights.Bold : FontWeights.Normal;  
                    if ((int)r.GetValue(Grid.ColumnProperty) == 0)  
                    {  
                        r.Visibility = (int)r.Tag == col ? Visibility.Visible : Visibility.Collapsed;  
                        // This runs after each hour label is set, so the end labels override it.
                        // 00:00 and 23:00 stay shown except when the hovered hour is 1 or 22,
                        // right next to them.
                        _firstHour.Visibility = col == 1 ? Visibility.Collapsed : Visibility.Visible;
                        _lastHour.Visibility = col == 22 ? Visibility.Collapsed : Visibility.Visible;
                    }
                }  
                if (o is Rectangle)  
                {  
                    var r = o as Rectangle;  
                    var l = (Point)r.Tag;  
                    switch (Week)  
                    {  
                        // Full outlines both boxes of the hovered month at that hour. Weekday and
                        // Weekend outline only the box of that kind, even while the mouse is over
                        // the other one.
                        case WeekChoice.Full:  
                            if ((int)l.Y / 2 == row && (int)l.X == col)  
                                r.StrokeThickness = _rectangleStrokeHighlight;  
                            else  
                                r.StrokeThickness = _rectangleStroke;  
                            break;  
                        case WeekChoice.Weekday:  
                            if ((int)l.Y / 2 == row && (int)l.X == col && isWeekday((int)l.Y))  
                                r.StrokeThickness = _rectangleStrokeHighlight;
                            else  
                                r.StrokeThickness = _rectangleStroke;  
                            break;
                        case WeekChoice.Weekend:  
                            if ((int)l.Y / 2 == row && (int)l.X == col && !isWeekday((int)l.Y))  
                                r.StrokeThickness = _rectangleStrokeHighlight;  
                            else  
                                r.StrokeThickness = _rectangleStroke;  
                            break;
                    }  
                }  
            }  
        }  
        #endregion  
  
        #region Event ItemsChangedEvent  
  
        /// <summary>  
        /// The ItemsChangedEvent event occurs after Items has been updated from a selection.  
        /// </summary>  
        public event RoutedEventHandler ItemsChangedEvent;  
        #endregion  
  
        #region Dependency Property Items  
  
        /// <summary>
        /// OnItemsChanged runs only when a different list is assigned. Writes into the arrays, as
        /// the mouse release does, do not raise it.
        /// </summary>
        public static readonly DependencyProperty ItemsProperty = DependencyProperty.Register("Items", typeof(List<int[]>), typeof(WeeklyScheduleView), new PropertyMetadata(null, OnItemsChanged));  
  
        /// <summary>  
        /// Gets or sets the items dependancy property. It's a list of 24 columns, each an array  
        /// of 24 hours holding the category index of that hour. This dependancy property  
        /// is the data exchange with the view.  
        /// </summary>  
        public List<int[]> Items  
        {  
            get => (List<int[]>)GetValue(ItemsProperty);
            set => SetValue(ItemsProperty, value);
        }  

        /// <summary>  
        /// Called when item has changed to update the selection graphical feedback  
        /// </summary>  
        /// <param name="sender">This instance of WeeklyScheduleView class</param>  
        /// <param name="e">Standard change event args</param>  
        private static void OnItemsChanged(object sender, DependencyPropertyChangedEventArgs e)  
        {  
            if (!(sender is WeeklyScheduleView root)) return;  
            // Skipped until brushes exist; OnCategoryBrushesChanged repaints from Items once they
            // are set.
            if (root.CategoryBrushes == null) return;  
            if (!(e.NewValue is List<int[]> newValue)) return;  
            // An index missing from the list or from CategoryBrushes skips that box, leaving it
            // with its old fill.
            try  
            {  
                foreach (object b in root.YearGrid.Children)  
                {  
                    if (b is Rectangle r)  
                    {  
                        Point l = (Point)r.Tag;  
                        try  
                        {  
                            r.Fill = root.CategoryBrushes[newValue[(int)l.Y][(int)l.X]];  
                        }  
                        catch { }  
                    }  
                }  
            }  
            catch { }  
        }  
        #endregion  
  
        #region Dependency Property Title  
  
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(WeeklyScheduleView), new PropertyMetadata());  
          
        /// <summary>  
        /// Gets or sets the title.  
        /// </summary>  
        public string Title  
        {  
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }
        #endregion  
  
        #region Dependency Property Category  
  
        public static readonly DependencyProperty CategoryProperty = DependencyProperty.Register("Category", typeof(int), typeof(WeeklyScheduleView), new PropertyMetadata());  
  
        /// <summary>  
        /// the category dependancy property  
        /// </summary>  
        public int Category  
        {  
            get => (int)GetValue(CategoryProperty);
            set => SetValue(CategoryProperty, value);
        }  
        #endregion  
  
        #region Dependency Property Week  
  
        public static readonly DependencyProperty WeekProperty = DependencyProperty.Register("Week", typeof(WeekChoice), typeof(WeeklyScheduleView), new PropertyMetadata());  
  
        /// <summary>  
        /// The week dependancy property.   
        /// </summary>  
        public WeekChoice Week  
        {  
            get => (WeekChoice)GetValue(WeekProperty);
            set => SetValue(WeekProperty, value);
        }  
        #endregion  
  
        #region Dependency Property CategoryBrushes  
  
        public static readonly DependencyProperty CategoryBrushesProperty = DependencyProperty.Register("CategoryBrushes", typeof(Brush[]), typeof(WeeklyScheduleView), new PropertyMetadata(null, OnCategoryBrushesChanged));  
  
        /// <summary>  
        /// Gets or sets the brushes used to colour the boxes, one per category index.  
        /// </summary>  
        public Brush[] CategoryBrushes  
        {  
            get => (Brush[])GetValue(CategoryBrushesProperty);
            set => SetValue(CategoryBrushesProperty, value);
        }  

        /// <summary>  
        /// Rebuilds the brush lookup and recolours the boxes from Items  
        /// </summary>  
        /// <param name="sender">This instance of WeeklyScheduleView class</param>  
        /// <param name="e">Standard change event args</param>  
        private static void OnCategoryBrushesChanged(object sender, DependencyPropertyChangedEventArgs e)  
        {  
            if (!(sender is WeeklyScheduleView root)) return;  
            if (root.CategoryBrushes == null) return;  
            // The map is rebuilt whole, so entries from a replaced array do not linger. Add throws
            // if the same brush instance is listed twice. Null entries get no key, so no box can
            // be read back as that index.
            root._brushToInt.Clear();  
            for (var i = 0; i < root.CategoryBrushes.Length; i++)  
                if (root.CategoryBrushes[i] != null)  
                    root._brushToInt.Add(root.CategoryBrushes[i], i);  
  
            // Same repaint as OnItemsChanged, with the same skip of a box with a bad index.
            try  
            {  
                foreach (var c in root.YearGrid.Children)  
                {  
                    if (c is Rectangle r)  
                    {  
                        Point loc = (Point)r.Tag;  
                        try  
                        {  
                            r.Fill = root.CategoryBrushes[root.Items[(int)loc.Y][(int)loc.X]];  
                        }  
                        catch { }  
                    }  
                }  
            }  
            catch { }  
        }  
        #endregion  
  
        #region Mosue Events  
  
        /// <summary>  
        /// Checks if the cell is for a week day  
        /// </summary>  
        /// <param name="column">The coordinate to search</param>  
        /// <returns>True is for a week day</returns>  
        private bool isWeekday(int column)  
        {  
            // Even box columns are weekdays and odd ones weekends, matching the 5* and 2* widths
            // set in the constructor.
            if (column % 2 != 0)  
                return false;  
            return true;  
        } //isWeekday  
  
        /// <summary>  
        /// A left button press records the box under the mouse. A left button release selects  
        /// that box when it is still under the mouse, stores the box colours in Items and  
        /// raises ItemsChangedEvent.  
        /// </summary>  
        /// <param name="sender">The WeekelyScheduleView UserControl</param>  
        /// <param name="e">Mouse button arguements</param>  
        private void Schedule_MouseButton(object sender, MouseButtonEventArgs e)
        {
            // Press and release both arrive here; LeftButton tells them apart.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                HitTestResult hitResult = VisualTreeHelper.HitTest(YearGrid, e.MouseDevice.GetPosition(YearGrid));
                if (hitResult != null)
                {
                    // This is null when the press lands on a label or empty area, which keeps
                    // MouseMove from painting.
                    _start = (hitResult.VisualHit as Rectangle);
                }
            }
            else if (e.LeftButton == MouseButtonState.Released)
            {
                HitTestResult hitResult = VisualTreeHelper.HitTest(YearGrid, e.MouseDevice.GetPosition(YearGrid));
                if (hitResult != null)
                {
                    // A click means press and release on the same box. A drag that ends elsewhere
                    // was already painted by MouseMove.
                    if (_start == (hitResult.VisualHit as Rectangle))
                    {
                        SelectItem(_start);
                    }
                }
                // Ends the drag before Items is read back.
                _start = null;

                // The box colours are the working copy. Every box's Fill that is one of the current
                // brushes is mapped back to a category and written into the existing arrays, which
                // commits both the click and any drag painting. Items itself is not reassigned, so
                // bindings on Items see no change and ItemsChangedEvent is the signal. This runs on
                // every release over the control, even one whose press happened elsewhere.
                foreach (object o in YearGrid.Children)
                {
                    if (o is Rectangle r)
                    {
                        Point l = (Point)r.Tag;
                        if (_brushToInt.TryGetValue(r.Fill, out var index))
                            Items[(int)l.Y][(int)l.X] = index;
                    }
                }
                ItemsChangedEvent?.Invoke(this, new RoutedEventArgs());
            }
        } //Schedule_MouseButton  
  
        /// <summary>  
        /// Resets the component to the last saved Items list.  
        /// Null check performed in case the user tries to change the item  
        /// while the component is in edit mode without having saved the Items.  
        /// </summary>  
        /// <param name="sender">The WeeklyScheduleView UserControl</param>  
        /// <param name="e">Unused mouse event haldler method</param>  
        private void Schedule_MouseLeave(object sender, MouseEventArgs e)  
        {  
            if (Items == null) return;  
            // Leaving the control cancels the drag. Painting not yet written back is replaced by
            // the colours in Items.
            _start = null;  
            // A bad index skips that box, leaving it with its old fill.
            try  
            {  
                foreach (var l in YearGrid.Children)  
                {  
                    if (l is Rectangle r)  
                    {  
                        Point p = (Point)r.Tag;  
                        try  
                        {  
                            r.Fill = CategoryBrushes[Items[(int)p.Y][(int)p.X]];  
                        }  
                        catch { }  
                    }  
                }  
            }  
            catch (Exception)  
            {  
            }  
        } //Schedule_MouseLeave  
  
        /// <summary>  
        /// Noving the mouse hightlights the grid and finds the column and row.  
        /// </summary>  
        /// <param name="sender">The WeeklyScheduleView UserControl</param>  
        /// <param name="e">Unused mouse event handler</param>  
        private void Schedule_MouseMove(object sender, MouseEventArgs e)  
        {  
            var hitResult = VisualTreeHelper.HitTest(YearGrid, e.GetPosition(YearGrid));  
            // Highlighting follows the mouse whether or not a button is down.
            LocationQue(hitResult);  
            if (_start == null) return;
            Rectangle rect = null;
            if (hitResult != null)
            {
                rect = (hitResult.VisualHit as Rectangle);
            }

            if (rect == null) return;  
            Point l = (Point)rect.Tag;
            Point s = new Point(l.X, l.Y);
            // Unboxing copies the tag, so adjusting c and s leaves the boxes' own tags unchanged.
            Point c = (Point)_start.Tag;  
            // Full widens the selection to whole months. On a forward drag the start moves back to
            // its month's weekday column and the end takes in its month's weekend column; a
            // backward drag does the reverse. Example: from the
            // February weekend box (Y 3) to the April weekday box (Y 6) gives Y 2 to 7, February
            // through April.
            if (Week == WeekChoice.Full)  
            {  
                if (!isWeekday((int)c.Y))  
                    c.Y = c.Y - 1;  
                if (c.Y <= l.Y && isWeekday((int)s.Y))  
                    s.Y = s.Y + 1;  
                if (c.Y > s.Y && !isWeekday((int)s.Y))  
                    s.Y = s.Y - 1;  
                if (c.Y > s.Y)  
                    c.Y = c.Y + 1;  
            }  
            // Rect orders the corners itself and Contains includes its edges, so a drag in any
            // direction, or along a single row or column, covers both end boxes.
            var selection = new Rect(c, s);  
            foreach (var r in YearGrid.Children)  
            {  
                if (r is Rectangle)  
                {  
                    var loc = (Point)((Rectangle)r).Tag;
                    // Skips boxes that fall outside a smaller Items instead of indexing past it.
                    if ((int)loc.Y >= Items.Count || (int)loc.X >= Items[(int)loc.Y].Length)
                        continue;
                    switch (Week)  
                    {  
                        // Inside the selection, boxes show the current Category; outside it they
                        // revert to Items, so shrinking a drag un-paints. Category must be a valid
                        // index into CategoryBrushes. Weekday and Weekend leave boxes of the other
                        // kind untouched.
                        case WeekChoice.Full:  
                            ((Rectangle)r).Fill = selection.Contains(loc) ? CategoryBrushes[Category] : CategoryBrushes[Items[(int)loc.Y][(int)loc.X]];
                            break;  
                        case WeekChoice.Weekday:  
                            if (!isWeekday((int)loc.Y))  
                                break;  
                            ((Rectangle)r).Fill = selection.Contains(loc) ? CategoryBrushes[Category] : CategoryBrushes[Items[(int)loc.Y][(int)loc.X]];
                            break;  
                        case WeekChoice.Weekend:  
                            if (isWeekday((int)loc.Y))  
                                break;  
                            ((Rectangle)r).Fill = selection.Contains(loc) ? CategoryBrushes[Category] : CategoryBrushes[Items[(int)loc.Y][(int)loc.X]];
                            break;  
                    }  
                }  
            }
        }  
        #endregion  
  
        /// <summary>  
        /// Fills the boxes of the clicked hour and month with the current category,  
        /// limited by Week to the weekday box, the weekend box or both.  
        /// </summary>  
        /// <param name="arg">The clicked box</param>  
        private void SelectItem(Rectangle arg)  
        {  
            // A category outside CategoryBrushes is ignored rather than painted.
            if ((arg == null) || Category < 0 || Category >= CategoryBrushes.Length)  
                return;  
            var loc = (Point)arg.Tag;  
            // As in LocationQue, row is the month and col the hour.
            var row = (int)loc.Y / 2;  
            var col = (int)loc.X;  
            foreach (var o in YearGrid.Children)  
            {  
                if (o is Rectangle)  
                {  
                    var r = o as Rectangle;  
                    var l = (Point)r.Tag;  
                    switch (Week)  
                    {  
                        case WeekChoice.Full:  
                            if ((int)l.Y / 2 != row || (int)l.X != col)  
                                continue;  
                            r.Fill = CategoryBrushes[Category];  
                            break;  
                        // In Weekday and Weekend modes, a click on either box of a month fills
                        // only the box of the chosen kind.
                        case WeekChoice.Weekday:  
                            if (!isWeekday((int)l.Y))  
                                continue;  
                            if ((int)l.Y / 2 != row || (int)l.X != col)  
                                continue;  
                            r.Fill = CategoryBrushes[Category];  
                            break;  
                        case WeekChoice.Weekend:  
                            if (isWeekday((int)l.Y))  
                                continue;  
                            if ((int)l.Y / 2 != row || (int)l.X != col)  
                                continue;  
                            r.Fill = CategoryBrushes[Category];  
                            break;  
                    }  
                }  
            }  
        } //selectItem  
  
        /// <summary>  
        /// Places the month in the month-column  
        /// </summary>  
        /// <param name="month">Int zero -11 represnting Jan - Dec</param>  
        /// <returns>A string representation of the month</returns>  
        private string Month(int month)  
        {  
            switch (month)  
            {  
                case 0:  
                    return "Jan";  
                case 1:  
                    return "Feb";  
                case 2:  
                    return "Mar";  
                case 3:  
                    return "Apr";  
                case 4:  
                    return "May";  
                case 5:  
                    return "Jun";  
                case 6:  
                    return "Jul";  
                case 7:  
                    return "Aug";  
                case 8:  
                    return "Sep";  
                case 9:  
                    return "Oct";  
                case 10:  
                    return "Nov";  
                case 11:  
                    return "Dec";  
                default:  
                    // Only 0 to 11 are months; the constructor calls this for those alone.
                    throw new ArgumentException("Invalid month");  
            }  
        } //month  
    } //class  
} //namespace
