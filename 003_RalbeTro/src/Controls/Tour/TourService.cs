/*
 * Registry that maps string ids to UI elements through an attached property and measures where
 * those elements sit in the main window. Setting TourId on an element stores it in the one shared
 * Instance dictionary; setting it back to null removes the entry under the old id.
 * GetElementPlacement looks an id up and returns its bounds, or Rect.Empty when the id is unknown
 * or the element cannot be measured.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using BelviNia.Model;
namespace RalbeTro.Controls.Tour
{
    public class TourService : DependencyObject
    {
        public static readonly DependencyProperty TourIdProperty =
            DependencyProperty.RegisterAttached("TourId", typeof(string), typeof(TourService),
                new PropertyMetadata(null, OnTourIdChanged));

        public static TourService Instance { get; } = new TourService();

        private static void OnTourIdChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A change from one non-null id to another stores the element under the new id and
            // leaves the old entry in place; a second element given the same id replaces the
            // first.
            var id = (string)e.NewValue;
            var element = d as FrameworkElement;
            if (id != null)
            {
                Instance.AddTourElement(id, element);
            }
            else
            {
                var oldId = (string)e.OldValue;
                Instance.RemoveTourElement(oldId);
            }
        }

        public static void SetTourId(DependencyObject element, string value)
        {
            element.SetValue(TourIdProperty, value);
        }

        public static string GetTourId(DependencyObject element)
        {
            return (string)element.GetValue(TourIdProperty);
        }

        private IDictionary<string, FrameworkElement> Elements { get; } = new Dictionary<string, FrameworkElement>();

        private void AddTourElement(string id, FrameworkElement element)
        {
            Elements[id] = element;
        }

        private void RemoveTourElement(string id)
        {
            Elements.Remove(id);
        }

        public static Rect GetAbsolutePlacement(FrameworkElement element)
        {
            Point relativeLocation;
            Size elementSize;
            try
            {
                // TransformToAncestor throws when the main window is not an ancestor of the
                // element, such as an element in another window or one not yet in the visual tree;
                // the catch turns any such failure into Rect.Empty.
                relativeLocation= element.TransformToAncestor(Application.Current.MainWindow)
                    .Transform(new Point(0, 0));
                // The size is the element's layout size, untransformed, so a scaled or rotated
                // ancestor changes only the rectangle's origin.
                elementSize = new Size(element.ActualWidth, element.ActualHeight);
                return new Rect(relativeLocation, elementSize);
            }
            catch
            {
                return Rect.Empty;
            }
        }

        public Rect GetElementPlacement(string id)
        {
            FrameworkElement element;

            if (!Elements.TryGetValue(id, out element))
            {
                return Rect.Empty;
            }

            return GetAbsolutePlacement(element);
        }
    }
}
