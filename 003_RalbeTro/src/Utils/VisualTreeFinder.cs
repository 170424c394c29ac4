/*
 * Walks up the visual tree from an element and returns the nearest ancestor of type T, or null
 * when there is none; the starting element itself is never checked.
 */
using System.Windows;
using System.Windows.Media;

namespace RalbeTro.Utils
{
    public static class VisualTreeFinder
    {
        public static T FindParentControl<T>(DependencyObject outerDepObj)
            where T : DependencyObject
        {
            var dObj = VisualTreeHelper.GetParent(outerDepObj);

            if (dObj == null) return null;

            if (dObj is T)
                return dObj as T;

            while ((dObj = VisualTreeHelper.GetParent(dObj)) != null)
            {
                if (dObj is T)
                    return dObj as T;
            }
            return null;
        }
    }
}
