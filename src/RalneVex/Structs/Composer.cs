/*
 * Builds a tree of directory nodes, each holding child nodes and files, and can sort every level
 * by name. The read-only views are created once in the constructor and wrap the live lists, so
 * they always show later AddChild, AddFile and sort calls.
 */
using System.IO;
using VelreLio.Resolver;

namespace RalneVex.Structs;

internal class Composer
{
    private readonly List<Composer> children;
    private readonly List<FileInfo> files;
    private readonly Composer m_Parent;
    private readonly string m_DirectoryName;
    private readonly DirectoryInfo directory;
    private readonly IReadOnlyList<Composer> childrenView;
    private readonly IReadOnlyList<FileInfo> _FilesView;

    internal Composer Parent => m_Parent;

    internal string DirectoryName() => m_DirectoryName;

    internal DirectoryInfo Directory => directory;

    internal IReadOnlyList<Composer> Children() => childrenView;

    internal IReadOnlyList<FileInfo> FileList() => _FilesView;

    internal Composer(string directoryName, DirectoryInfo folder, Composer parent)
    {
        children = [];
        this.files = [];

        m_Parent = parent;
        m_DirectoryName = directoryName;

        directory = folder;

        childrenView = this.children.AsReadOnly();

        _FilesView = this.files.AsReadOnly();
    }

    internal void AddChild(Composer child) => children.Add(child);

    internal void AddFile(FileInfo file) => files.Add(file);

    /// <summary>
    /// Sorts this node's children and files first, then recurses depth-first into every child with
    /// the same comparer. Each level is therefore ordered before its subtree is visited.
    /// </summary>
    internal void SortAll(IComparer<string> comparer, bool isRoot = true)
    {
        SortOwn(new(comparer));
        foreach (var child in childrenView)
        {
            child.SortAll(comparer, false);
        }
    }

    private void SortOwn(AnnotationSpecificationDef comparer)
    {
        children.Sort(comparer);
        files.Sort(comparer);
    }

    /// <summary>
    /// Returns the same live view as FileList.
    /// </summary>
    internal IReadOnlyList<FileInfo> Files() => _FilesView;

    /// <summary>
    /// Unlike Files, this returns a copied snapshot of the paths.
    /// </summary>
    internal IReadOnlyList<string> FilePaths() => _FilesView.Select(static c => c.FullName).ToList().AsReadOnly();

    /// <summary>
    /// Adapts one string comparer so that files are ordered by Name and nodes by their directory
    /// name. For example, an ordinal comparer puts "B" before "a".
    /// </summary>
    private class AnnotationSpecificationDef(IComparer<string> names) : IComparer<FileSystemInfo>, IComparer<Composer>
    {
        public int Compare(FileSystemInfo x, FileSystemInfo y) => names.Compare(x.Name, y.Name);

        public int Compare(Composer x, Composer y) => names.Compare(x.m_DirectoryName, y.m_DirectoryName);
    }
}
