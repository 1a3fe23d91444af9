using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Documents;

namespace FENRATRA.Talnedor.UI.WPF
{
    /// <summary>
    /// <para>Helper functions for UI controls. </para>
    /// </summary>
    public static class UIHelpers
    {
        /// <summary>
        /// Finds a Parent of a given item on the visual tree.
        /// </summary>
        /// <typeparam name="T">
        /// The type of the queried item.
        /// <example>TAncestor</example>
        /// </typeparam>
        /// <param name="child">
        /// A direct or indirect child of the
        /// queried item.
        /// </param>
        /// <returns>
        /// The first parent item that matches the submitted
        /// type parameter. If not matching item can be found, a null
        /// reference is being returned.
        /// </returns>
        public static T TryFindParent<T>(this DependencyObject child) where T : DependencyObject {
            //get parent item
            DependencyObject parentObject = GetParentObject(child);

            //we've reached the end of the tree
            if (parentObject == null) return null;

            //check if the parent matches the type we're looking for
            T parent = parentObject as T;
            // The nearest matching ancestor wins. The child itself is never tested, only its
            // parents.
            if (parent != null) {
                return parent;
            }

            //use recursion to proceed with next level
            return TryFindParent<T>(parentObject);
        }

        /// <summary>
        /// This method is an alternative to WPF's
        /// <see cref="VisualTreeHelper.GetParent"/> method, which also
        /// supports content elements. Do note, that for content element,
        /// this method falls back to the logical tree of the element!
        /// </summary>
        /// <param name="child">The item to be processed.</param>
        /// <returns>The submitted item's parent, if available. Otherwise null.</returns>
        public static DependencyObject GetParentObject(this DependencyObject child) {
            // A null child ends the upward search, so TryFindParent returns null rather than
            // throwing.
            if (child == null) return null;

            //handle content elements separately
            ContentElement contentElement = child as ContentElement;
            // Content elements are not Visuals, and VisualTreeHelper.GetParent throws for them, so
            // this branch must return before that call is reached.
            if (contentElement != null) {
                DependencyObject parent = ContentOperations.GetParent(contentElement);
                if (parent != null) return parent;

                // When there is no content parent, fall back to the logical parent. This is null
                // for a ContentElement that is not a FrameworkContentElement.
                FrameworkContentElement fce = contentElement as FrameworkContentElement;
                return fce != null ? fce.Parent : null;
            }

            //also try searching for parent in framework elements (such as DockPanel, etc)
            FrameworkElement frameworkElement = child as FrameworkElement;
            // The logical parent is preferred. When it is null, as for elements created by a
            // template, the visual parent is used instead.
            if (frameworkElement != null) {
                DependencyObject parent = frameworkElement.Parent;
                if (parent != null) return parent;
            }

            //if it's not a ContentElement/FrameworkElement, rely on VisualTreeHelper
            return VisualTreeHelper.GetParent(child);
        }

        /// <summary>
        /// Finds a given child by type
        /// </summary>
        /// <typeparam name="T">Type of object to find (implied - no need to define manually)</typeparam>
        /// <param name="parent">Parent whos visual tree will be enumerated</param>
        /// <returns></returns>
        public static T FindChildByType<T>(DependencyObject parent) where T : DependencyObject {
            // Depth-first search in child order. The first T found is returned, or null if the
            // subtree holds none.
            if (parent == null) return null;

            T childMatchingProvidedType = null;
            int childCount = VisualTreeHelper.GetChildrenCount(parent);

            for (int i = 0; i < childCount; i++) {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                // A matching element is returned as it is, and its own children are never
                // searched.
                if (child as T == null) {
                    childMatchingProvidedType = FindChildByType<T>(child);
                    if (childMatchingProvidedType == null) {
                        continue;
                    }

                    break;
                }

                childMatchingProvidedType = (T)child;
                break;
            }

            return childMatchingProvidedType;
        }

        /// <summary>
        /// Collects every T in the subtree into result, which must already be a list. Matched
        /// elements are not searched further, so a T nested inside another T is not added.
        /// </summary>
        public static void FindChildByType<T>(DependencyObject parent, ref List<T> result) where T : DependencyObject {
            if (parent == null) return;

            T childMatchingProvidedType = null;
            int childCount = VisualTreeHelper.GetChildrenCount(parent);

            for (int i = 0; i < childCount; i++) {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                if (child as T == null) {
                    FindChildByType<T>(child, ref result); // Recursive
                } else {
                    childMatchingProvidedType = (T)child;
                    result.Add(childMatchingProvidedType);
                }
            }
        }

        /// <summary>
        /// Finds a given child within the visual tree.
        /// </summary>
        /// <typeparam name="T">Type of object to find</typeparam>
        /// <param name="parent">Parent whos visual tree will be enumerated</param>
        /// <param name="childName">Name of the child to search for</param>
        /// <returns></returns>
        public static T FindChild<T>(DependencyObject parent, string childName) where T : DependencyObject {
            // A null or empty childName returns the first T found, as FindChildByType does.
            if (parent == null) return null;

            T childMatchingProvidedType = null;
            int childCount = VisualTreeHelper.GetChildrenCount(parent);

            for (int i = 0; i < childCount; i++) {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                // Only elements that are not T are searched recursively. A T whose name does not
                // match is skipped together with its children.
                if (child as T == null) {
                    childMatchingProvidedType = FindChild<T>(child, childName);
                    if (childMatchingProvidedType == null) {
                        continue;
                    }

                    break;
                }

                if (!string.IsNullOrEmpty(childName)) {
                    FrameworkElement fe = child as FrameworkElement;
                    // Name is only available on FrameworkElement, so any other T can never match a
                    // given name.
                    if (fe == null || fe.Name != childName) {
                        continue;
                    }

                    childMatchingProvidedType = (T)child;
                    break;
                }

                childMatchingProvidedType = (T)child;
                break;
            }

            return childMatchingProvidedType;
        }

        /// <summary>
        /// Find the parent type (TreeViewItem) in the visual tree (by recursively
        /// checking for the type TreeViewItem)
        /// </summary>
        /// <param name="source">Source to recursively search</param>
        /// <returns>TreeViewItem is returned when a type match is made</returns>
        public static TreeViewItem VisualUpwardSearch(DependencyObject source) {
            // Follows visual parents only. If source already is a TreeViewItem, it is returned
            // itself, and null is returned when none is found.
            while (source != null && !(source is TreeViewItem)) {
                source = VisualTreeHelper.GetParent(source);
            }

            return source as TreeViewItem;
        }

        /// <summary>
        /// Finds the parent obj in the visual tree.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="child">The child.</param>
        /// <returns></returns>
        public static T FindParent<T>(DependencyObject child) where T : DependencyObject {
            //get parent item
            DependencyObject parentObject = VisualTreeHelper.GetParent(child);

            //we've reached the end of the tree
            if (parentObject == null) return null;

            //check if the parent matches the type we're looking for
            T parent = parentObject as T;
            // Unlike TryFindParent, this uses only the visual tree and has no content-element
            // handling.
            if (parent != null) {
                return parent;
            }

            //use recursion to proceed with next level
            return FindParent<T>(parentObject);
        }
    }
}
