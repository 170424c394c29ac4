/*
 * Finds the first descendant of type T in the WPF visual tree by depth-first search. It returns
 * null when the root is null or nothing matches.
 */
using System.Windows;
using System.Windows.Media;

namespace RalbeTro.Utils
{
    public static class DependencyObjectExtensions
    {
        public static T GetChildOfType<T>(this DependencyObject depObj)
            where T : DependencyObject
        {
            if (depObj == null) return null;

            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
            {
                var child = VisualTreeHelper.GetChild(depObj, i);

                // Each child is tested before its own subtree, so a deeper match under an earlier
                // child wins over a later sibling.
                var result = (child as T) ?? GetChildOfType<T>(child);
                if (result != null) return result;
            }
            return null;
        }
    }
}
