// Stand-in for the Utilities library: searches up and down the visual tree.
using System.Windows;
using System.Windows.Media;

namespace Utilities.Helpers
{
    public static class VisualHelper
    {
        /// <summary>
        /// Ближайший родитель типа T в визуальном дереве, null если его нет
        /// </summary>
        public static T GetVisualParent<T>(this DependencyObject element) where T : DependencyObject
        {
            DependencyObject current = element;
            while (current != null)
            {
                current = GetParent(current);
                var parent = current as T;
                if (parent != null)
                {
                    return parent;
                }
            }
            return null;
        }

        /// <summary>
        /// Первый потомок типа T в визуальном дереве (поиск в глубину), null если его нет
        /// </summary>
        public static T GetVisualChild<T>(DependencyObject element) where T : DependencyObject
        {
            if (element == null || !(element is Visual))
            {
                return null;
            }
            int count = VisualTreeHelper.GetChildrenCount(element);
            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(element, i);
                var found = child as T ?? GetVisualChild<T>(child);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        private static DependencyObject GetParent(DependencyObject element)
        {
            // Элементы текста (Run и т.п.) не входят в визуальное дерево
            if (element is Visual)
            {
                return VisualTreeHelper.GetParent(element);
            }
            return LogicalTreeHelper.GetParent(element);
        }
    }
}
