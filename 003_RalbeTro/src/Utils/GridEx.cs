/*
 * Attached properties that let a Grid's rows and columns be written as one space-separated string
 * such as "Auto * 2* 40". Setting Rows or Columns clears the grid's existing definitions and
 * rebuilds them, one per token. Each token becomes an Auto size, a star size (a bare "*" means
 * 1*), or a pixel size.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace RalbeTro.Utils
{
    public static class GridEx
    {
        public static readonly DependencyProperty RowsProperty =
            DependencyProperty.RegisterAttached("Rows", typeof(string), typeof(GridEx), 
                new PropertyMetadata("", OnRowsChanged));
        public static string GetRows(DependencyObject d) => (string)d.GetValue(RowsProperty);
        public static void SetRows(DependencyObject d, string value) => d.SetValue(RowsProperty, value);
        private static void OnRowsChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            // These properties only work on a Grid; any other element throws on this cast.
            var grid = (Grid)d;
            var rows = (string)args.NewValue;
            // Definitions are replaced, not merged, so the string must describe every row.
            grid.RowDefinitions.Clear();
            foreach (var r in Parse(rows))
            {
                grid.RowDefinitions.Add(new RowDefinition { Height = r });
            }
        }

        public static readonly DependencyProperty ColumnsProperty =
            DependencyProperty.RegisterAttached("Columns", typeof(string), typeof(GridEx), 
                new PropertyMetadata("", OnColumnsChanged));
        public static string GetColumns(DependencyObject d) => (string)d.GetValue(ColumnsProperty);
        public static void SetColumns(DependencyObject d, string value) => d.SetValue(ColumnsProperty, value);
        private static void OnColumnsChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            var grid = (Grid)d;
            var columns = (string)args.NewValue;
            grid.ColumnDefinitions.Clear();
            foreach (var r in Parse(columns))
            {
                grid.ColumnDefinitions.Add(new System.Windows.Controls.ColumnDefinition { Width = r });
            }
        }

        private static GridLength[] Parse(string s)
        {
            // Runs of spaces give empty tokens, which are dropped; e.g. "Auto  2*" yields two
            // lengths.
            return s.Split(' ').Select(x => x.Trim()).Where(x => x != "").Select(ParseGridLength).ToArray();
        }

        private static GridLength ParseGridLength(string s)
        {
            // The match ignores case, so "AUTO" also works; the 0 is ignored for Auto.
            if (s.ToLowerInvariant() == "auto")
            {
                return new GridLength(0, GridUnitType.Auto);
            }

            if (s.EndsWith("*"))
            {
                s = s.Substring(0, s.Length - 1);
                // "2.5*" gives 2.5 star and "*" gives 1 star; double.Parse uses the current
                // culture and throws FormatException on bad text.
                return new GridLength(s == "" ? 1 : double.Parse(s), GridUnitType.Star);
            }

            // Any other token is a pixel size, e.g. "40" gives 40 px.
            return new GridLength(double.Parse(s), GridUnitType.Pixel);
        }
    }
}
