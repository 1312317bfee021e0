// Stand-in for Infragistics.Windows.Utilities, the visual-tree and message-box helpers of the Infragistics WPF library,
// which is not served here. Only the members this project calls.
using System;
using System.Windows;
using System.Windows.Media;

namespace Infragistics.Windows
{
    public static class Utilities
    {
        public static DependencyObject GetAncestorFromType(DependencyObject descendant, Type type, bool allowSubclasses, DependencyObject stopAt = null)
        {
            for (var current = descendant; current != null && current != stopAt; current = VisualTreeHelper.GetParent(current) ?? LogicalTreeHelper.GetParent(current))
            {
                if (current.GetType() == type || (allowSubclasses && type.IsInstanceOfType(current)))
                    return current;
            }
            return null;
        }

        public static DependencyObject GetDescendantFromType(DependencyObject ancestor, Type type, bool allowSubclasses)
        {
            return Find(ancestor, d => d.GetType() == type || (allowSubclasses && type.IsInstanceOfType(d)));
        }

        public static DependencyObject GetDescendantFromName(DependencyObject ancestor, string name)
        {
            return Find(ancestor, d => d is FrameworkElement element && element.Name == name);
        }

        private static DependencyObject Find(DependencyObject ancestor, Func<DependencyObject, bool> match)
        {
            if (ancestor == null)
                return null;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(ancestor); i++)
            {
                var child = VisualTreeHelper.GetChild(ancestor, i);
                if (match(child))
                    return child;
                var found = Find(child, match);
                if (found != null)
                    return found;
            }
            return null;
        }

        public static MessageBoxResult ShowMessageBox(DependencyObject owner, string message, string caption, MessageBoxButton button, MessageBoxImage image)
        {
            var window = owner == null ? null : Window.GetWindow(owner);
            return window != null ? MessageBox.Show(window, message, caption, button, image) : MessageBox.Show(message, caption, button, image);
        }
    }
}
