/*
 * Attaches a Window to a XAML element through an attached dependency property, and finds the
 * window for any element by walking up the visual tree until one of its ancestors carries a value.
 */
using System;

using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Media;

namespace AlbeNex.LR.UI11.Helpers
{
    public static class WindowAttachedProperties
    {
        public static void SetAssociatedWindow(this FrameworkElement element, Window value)
        {
            ArgumentNullException.ThrowIfNull(element);
            element.SetValue(AssociatedWindowProperty, value);
        }
        public static Window GetAssociatedWindow(FrameworkElement element)
        {
            ArgumentNullException.ThrowIfNull(element);
            // With no value set, the null default from the metadata comes back, so callers get
            // null rather than an exception.
            return (Window)(element.GetValue(AssociatedWindowProperty));
        }
        // Using a DependencyProperty as the backing store for AssociatedWindow.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty AssociatedWindowProperty =
            DependencyProperty.RegisterAttached("AssociatedWindow", typeof(Window), typeof(WindowAttachedProperties), new PropertyMetadata(null));
        /// <summary>
        /// The search starts with the element itself, so its own value wins over any ancestor's.
        /// Nodes that are not a FrameworkElement are passed through without being checked.
        /// </summary>
        public static Window? GetWindowFromElement(this FrameworkElement element)
        {
            ArgumentNullException.ThrowIfNull(element);
            var currentElement = element as DependencyObject;
            while (currentElement != null)
            {
                if (currentElement is FrameworkElement frameworkElement)
                {
                    var associatedWindow = GetAssociatedWindow(frameworkElement);
                    if (associatedWindow != null)
                    {
                        return associatedWindow;
                    }
                }
                // GetParent returns null at the tree's root, which ends the loop and makes the
                // method return null.
                currentElement = VisualTreeHelper.GetParent(currentElement);
            }
            return null;
        }
    }
}
