using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using VelreLio.Factories;
using VelreLio.Models;

namespace VelreLio.UiControls
{
    /// <summary>
    /// The tree of the case's files that CaseFileBrowserControl embeds, over the browser's
    /// ProxyIterator. Each file and folder is an item with a check box, nested by the folders of
    /// its relative path; its right-click menu holds the UiCommands.
    /// </summary>
    public partial class CaseFileTreeControl
    {
        internal CaseFileTreeControl(ProxyIterator viewModel)
        {
            this.InitializeComponent();
            this.DataContext = viewModel;
        }

        /// <summary>
        /// Raised when the user checks or unchecks an item.
        /// </summary>
        internal event Action CheckedFilesChanged;

        /// <summary>
        /// The file of the selected item; null when nothing is selected.
        /// </summary>
        internal ImportedFileModel SelectedFile => (CaseFileTree.SelectedItem as TreeViewItem)?.Tag as ImportedFileModel;

        internal IReadOnlyList<ImportedFileModel> CheckedFiles => AllItems(CaseFileTree)
            .Where(static x => ((CheckBox)x.Header).IsChecked == true)
            .Select(static x => (ImportedFileModel)x.Tag)
            .ToList();

        /// <summary>
        /// Folders missing from the list are made from the paths; a folder listed before its files
        /// holds them.
        /// </summary>
        internal void Fill(IEnumerable<ImportedFileModel> files)
        {
            CaseFileTree.Items.Clear();
            foreach (var file in files.OrderBy(static x => x.RelativePath, StringComparer.OrdinalIgnoreCase))
            {
                var parts = file.RelativePath.Split(new[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar, '\\' }, StringSplitOptions.RemoveEmptyEntries);
                ItemsControl parent = CaseFileTree;
                foreach (var folder in parts[..^1])
                    parent = parent.Items.OfType<TreeViewItem>().FirstOrDefault(x => (string)((CheckBox)x.Header).Content == folder) ?? AddItem(parent, folder, null);
                AddItem(parent, parts[^1], file);
            }
        }

        internal void ExpandAll(bool isExpanded)
        {
            foreach (var item in AllItems(CaseFileTree))
                item.IsExpanded = isExpanded;
        }

        private TreeViewItem AddItem(ItemsControl parent, string name, ImportedFileModel file)
        {
            var checkBox = new CheckBox { Content = name, IsEnabled = file != null };
            checkBox.Click += (_, _) => CheckedFilesChanged?.Invoke();
            var item = new TreeViewItem { Header = checkBox, Tag = file };
            parent.Items.Add(item);
            return item;
        }

        private static IEnumerable<TreeViewItem> AllItems(ItemsControl parent)
            => parent.Items.OfType<TreeViewItem>().SelectMany(static x => AllItems(x).Prepend(x));
    }
}
