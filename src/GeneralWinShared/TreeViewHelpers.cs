/*
 * Finds the TreeViewItem container that shows a given data item, searching depth first through the
 * containers the tree has generated.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace GeneralWinShared
{
    public static class TreeViewHelpers
    {
        public static TreeViewItem? FindTviFromObject(this TreeView tree, object objectToFind)
        {
            // The cast picks the private overload; without it the call would resolve to this
            // method and recurse forever.
            return FindTviFromObject((ItemsControl)tree, objectToFind);
        }

        private static TreeViewItem? FindTviFromObject(ItemsControl parent, object objectToFind)
        {
            if (parent.ItemContainerGenerator.ContainerFromItem(objectToFind) is TreeViewItem found)
                return found;
            // Only generated containers are searched, so items under a never-expanded node are not
            // found.
            foreach (var item in parent.Items)
            {
                // A child that has no generated container is not searched further.
                if (parent.ItemContainerGenerator.ContainerFromItem(item) is TreeViewItem child
                    && FindTviFromObject(child, objectToFind) is TreeViewItem inChild)
                    return inChild;
            }
            return null;
        }
    }
}
