using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Evrania.Services.Outlook.UI.Controls
{
    /// <summary>
    /// Define helper methods to work with the WPF visual tree
    /// </summary>
    public static class TreeHelper
    {
        /// <summary>
        /// Find the first visual child instance from a specified element that matches the given type.
        /// </summary>
        /// <typeparam name="T">An UI component inheriting from DependencyObject.</typeparam>
        /// <param name="child">Reference point element.</param>
        /// <returns>The root parent instance.</returns>
        public static T TryFindParent<T>(this DependencyObject child)
            where T : DependencyObject
        {
            // Only ancestors are tested, never the starting element itself. The search climbs
            // until a T is found and returns null once the root is passed.
            var parentObject = child.GetParentObject();
            if (parentObject == null) return null;
            var parent = parentObject as T;
            return parent ?? parentObject.TryFindParent<T>();
        }

        /// <summary>
        /// Find the first parent for a specified element
        /// </summary>
        /// <param name="child">Reference point element.</param>
        /// <returns>The root parent instance.</returns>
        public static DependencyObject GetParentObject(this DependencyObject child)
        {
            // A null child gives null, which also ends the recursion in TryFindParent.
            if (child == null) return null;

            // ContentElements such as Run or Paragraph are not Visuals, and
            // VisualTreeHelper.GetParent throws for them. This branch must stay ahead of the
            // fallback and never reaches it.
            if (child is ContentElement contentElement)
            {
                var parent = ContentOperations.GetParent(contentElement);
                if (parent != null) return parent;

                var fce = contentElement as FrameworkContentElement;
                return fce?.Parent;
            }

            // The logical parent is preferred. Elements created from a template often have no
            // logical parent, so they fall through to the visual parent.
            if (child is FrameworkElement frameworkElement)
            {
                var parent = frameworkElement.Parent;
                if (parent != null) return parent;
            }

            return VisualTreeHelper.GetParent(child);
        }

        /// <summary>
        /// Find child elements which match a specific type
        /// </summary>
        /// <typeparam name="T">Type which inherit from DependencyObject</typeparam>
        /// <param name="depObj">Target element.</param>
        /// <returns>A list of childs which match the requested type.</returns>
        public static List<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
        {
            // A null depObj or a tree with no match gives an empty list, never null.
            var allVisualChilds = new List<T>();

            if (depObj != null)
            {
                // Depth-first and pre-order: each match is added before its own descendants, so
                // the result follows visual tree order.
                for (var i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    var child = VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T)
                    {
                        allVisualChilds.Add((T)child);
                    }

                    // The search continues below a match, so matches nested inside other matches
                    // are returned too.
                    var visualChilds = FindVisualChildren<T>(child);
                    if (visualChilds == null || visualChilds.Count == 0) continue;
                    foreach (var visualChild in visualChilds)
                    {
                        allVisualChilds.Add(visualChild);
                    }
                }
            }

            return allVisualChilds;
        }

        /// <summary>
        /// Find child elements which match a specific type and name
        /// </summary>
        /// <typeparam name="T">Type which inherit from DependencyObject</typeparam>
        /// <param name="reference">Target element.</param>
        /// <param name="point">Target location.</param>
        /// <returns>The requested type matching element.</returns>
        public static T TryFindFromPoint<T>(UIElement reference, Point point)
            where T : DependencyObject
        {
            // The point is in the reference element's coordinates. Nothing hit-testable at that
            // point gives null.
            var element = reference.InputHitTest(point) as DependencyObject;
            if (element == null) return null;
            // Unlike TryFindParent, the hit element itself counts as a match.
            if (element is T) return (T)element;
            return TryFindParent<T>(element);
        }

        /// <summary>
        /// Finds the first child that of type T with a name (in xaml x:Name="childName")
        /// </summary>
        /// <typeparam name="T">Type to find.</typeparam>
        /// <param name="parent">Parent Object.</param>
        /// <param name="childName">Name of child.</param>
        /// <returns>The requested type matching element.</returns>
        public static T FindChild<T>(this DependencyObject parent, string childName = "")
            where T : DependencyObject
        {
            // Confirm parent and childName are valid.
            if (parent == null) return null;

            // With an empty childName the first T in depth-first order is returned. A named search
            // only matches FrameworkElements, compared by their Name.
            var foundChild = default(T);
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);

                // If the child is not of the request child type child
                if (!(child is T))
                {
                    // recursively drill down the tree
                    foundChild = child.FindChild<T>(childName);

                    // If the child is found, break so we do not overwrite the found child.
                    if (foundChild != null) break;
                }
                else if (!string.IsNullOrEmpty(childName))
                {
                    // If the child's name is set for search
                    if (child is FrameworkElement frameworkElement && frameworkElement.Name == childName)
                    {
                        // if the child's name is of the request name
                        foundChild = (T)child;
                        break;
                    }

                    // recursively drill down the tree
                    foundChild = child.FindChild<T>(childName);
                    if (foundChild != null) break;
                }
                else
                {
                    // child element found.
                    foundChild = (T)child;
                    break;
                }
            }

            return foundChild;
        }
    }
}
