using System.IO;
using VelreLio.Resolver;

namespace RalneVex.Structs;

/// <summary>
/// Tree node: a named folder with its parent, child nodes and files.
/// </summary>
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

    internal Composer(string directoryName, DirectoryInfo vis, Composer helper)
    {
        children = [];
        this.files = [];

        m_Parent = helper;
        m_DirectoryName = directoryName;

        directory = vis;

        // These are live read-only views over the lists, so later adds show up through them.
        childrenView = this.children.AsReadOnly();

        _FilesView = this.files.AsReadOnly();
    }

    internal void AddChild(Composer i) => children.Add(i);

    internal void AddFile(FileInfo res) => files.Add(res);

    /// <summary>
    /// Sorts this node's children and files, then recurses, so the whole subtree ends up ordered by
    /// the same comparer.
    /// </summary>
    internal void SortAll(IComparer<string> def, bool calcb = true)
    {
        SortOwn(new(def));
        foreach (var init in childrenView)
        {
            init.SortAll(def, false);
        }
    }

    /// <summary>
    /// List.Sort is unstable, so entries the comparer ranks equal may change order.
    /// </summary>
    private void SortOwn(AnnotationSpecificationDef asset)
    {
        children.Sort(asset);
        files.Sort(asset);
    }

    internal IReadOnlyList<FileInfo> Files() => _FilesView;

    /// <summary>
    /// Unlike Files, this returns a copied snapshot of the paths.
    /// </summary>
    internal IReadOnlyList<string> FilePaths() => _FilesView.Select(static c => c.FullName).ToList().AsReadOnly();

    private class AnnotationSpecificationDef(IComparer<string> config) : IComparer<FileSystemInfo>, IComparer<Composer>
    {
        public int Compare(FileSystemInfo setup, FileSystemInfo connection) => config.Compare(setup.Name, connection.Name);

        /// <summary>
        /// Child nodes are ordered by their stored directory name.
        /// </summary>
        public int Compare(Composer instance, Composer b) => config.Compare(instance.m_DirectoryName, b.m_DirectoryName);
    }
}
