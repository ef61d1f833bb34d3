using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace GeneralWinShared
{
    public static class TreeViewHelpers
    {
        /// <summary>
        /// Returns null when no item is found for objectToFind.
        /// </summary>
        public static TreeViewItem? FindTviFromObject(this TreeView tree, object objectToFind)
        {
            return null;
        }
    }
}
