using System.Windows;
using System.Windows.Media;

namespace Cartoonizer.ToolsLib
{
    public static class VisualTreeHelperExtensions
    {
        /// <summary>
        /// The nearest element above <paramref name="element"/> that is a <typeparamref name="T"/>
        /// (visual tree first, logical tree where there is no visual parent), or null.
        /// </summary>
        public static T FindAncestor<T>(DependencyObject element) where T : DependencyObject
        {
            DependencyObject current = Parent(element);
            while (current != null)
            {
                T found = current as T;
                if (found != null)
                    return found;
                current = Parent(current);
            }
            return null;
        }

        private static DependencyObject Parent(DependencyObject element)
        {
            if (element == null)
                return null;
            DependencyObject parent = (element is Visual || element is System.Windows.Media.Media3D.Visual3D)
                ? VisualTreeHelper.GetParent(element)
                : null;
            return parent ?? LogicalTreeHelper.GetParent(element);
        }
    }
}
