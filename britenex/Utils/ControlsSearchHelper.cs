/*
 * Searches the WPF visual tree for elements of a given FrameworkElement type, and can also match
 * the Name property, where a null or empty name matches any element. One method walks upward
 * through the ancestors, one returns the first matching descendant found depth-first, and one
 * collects every matching descendant.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace britenex.Utils
{
    /// <summary>
    /// 控件查找辅助类
    /// </summary>
    public static class ControlsSearchHelper
    {
        /// <param name="name">控件名称，为空值则不进行名称比较</param>
        public static T GetParentObject<T>(DependencyObject obj, string name) where T : FrameworkElement
        {
                DependencyObject parent = VisualTreeHelper.GetParent(obj);
                while (parent != null)
                {
                    if (parent is T)
                    {
                       T tmp = (T)parent;
                       // Both sides of | are evaluated, which gives the same result as ||: the
                       // element is returned when its Name equals name or when name is null or
                       // empty.
                       if (tmp.Name == name | string.IsNullOrEmpty(name))
                        {
                            return tmp;
                        }
                    }
                    // The search stops at the nearest matching ancestor, and the starting object
                    // itself is never tested.
                    parent = VisualTreeHelper.GetParent(parent);
                }

            return null;
        }

        /// <param name="name">控件名称，为空值则不进行名称比较</param>
        public static T GetChildObject<T>(DependencyObject obj, string name) where T : FrameworkElement
        {
            DependencyObject child = null;
            T grandChild = null;

                // The search is depth-first in pre-order: a child is tested before its own
                // descendants, and all of child i's subtree is searched before child i+1. For
                // example, with children A (which contains A1) and B, all of type T and with an
                // empty name, A is returned.
                for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(obj) - 1; i++)
                {
                    child = VisualTreeHelper.GetChild(obj, i);

                    if (child is T)
                    {
                        T tmp = (T)child;
                        if(tmp.Name == name | string.IsNullOrEmpty(name))
                        {
                            return tmp;
                        }
                    }

                    grandChild = GetChildObject<T>(child, name);

                    if (grandChild != null)
                    {
                        return grandChild;
                    }
                }

            // Returns null when no descendant matches, which includes the case where obj has no
            // children.
            return null;
        }

        public static List<T> GetChildObjects<T>(DependencyObject obj, string name = null) where T : FrameworkElement
        {
            DependencyObject child = null;

            List<T> childList = new List<T>();

            for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(obj) - 1; i++)
            {
                child = VisualTreeHelper.GetChild(obj, i);

                if (child is T)
                {
                    T tmp = (T)child;
                    if (tmp.Name == name || string.IsNullOrEmpty(name))
                    {
                        childList.Add(tmp);
                    }
                }

                // Descendants are appended after their parent, so the list is in pre-order. The
                // recursion also continues under a matching element, so nested matches are
                // included.
                childList.AddRange(GetChildObjects<T>(child, name));
            }

            return childList;
        }
    }
}
