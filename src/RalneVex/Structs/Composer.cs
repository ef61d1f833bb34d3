using System.IO;
using VelreLio.Resolver;

namespace RalneVex.Structs;

/// <summary>
/// Tree node: a named folder with its parent, child nodes and files.
/// </summary>
internal class Composer
{
    private readonly List<Composer> client;
    private readonly List<FileInfo> @object;
    private readonly Composer m_Consumer;
    private readonly string m_Class;
    private readonly DirectoryInfo order;
    private readonly IReadOnlyList<Composer> tests;
    private readonly IReadOnlyList<FileInfo> _Server;

    internal Composer DeleteReponse => m_Consumer;

    internal string StopReponse() => m_Class;

    internal DirectoryInfo ResolveReponse => order;

    internal IReadOnlyList<Composer> ManageReponse() => tests;

    internal IReadOnlyList<FileInfo> PrintReponse() => _Server;

    internal Composer(string directoryName, DirectoryInfo vis, Composer helper)
    {
        client = [];
        this.@object = [];

        m_Consumer = helper;
        m_Class = directoryName;

        order = vis;

        // These are live read-only views over the lists, so later adds show up through them.
        tests = this.client.AsReadOnly();

        _Server = this.@object.AsReadOnly();
    }

    internal void SelectReponse(Composer i) => client.Add(i);

    internal void SetupReponse(FileInfo res) => @object.Add(res);

    /// <summary>
    /// Sorts this node's children and files, then recurses, so the whole subtree ends up ordered by
    /// the same comparer.
    /// </summary>
    internal void CallReponse(IComparer<string> def, bool calcb = true)
    {
        SortReponse(new(def));
        foreach (var init in tests)
        {
            init.CallReponse(def, false);
        }
    }

    /// <summary>
    /// List.Sort is unstable, so entries the comparer ranks equal may change order.
    /// </summary>
    private void SortReponse(AnnotationSpecificationDef asset)
    {
        client.Sort(asset);
        @object.Sort(asset);
    }

    internal IReadOnlyList<FileInfo> CheckReponse() => _Server;

    /// <summary>
    /// Unlike CheckReponse, this returns a copied snapshot of the paths.
    /// </summary>
    internal IReadOnlyList<string> PushReponse() => _Server.Select(static c => c.FullName).ToList().AsReadOnly();

    private class AnnotationSpecificationDef(IComparer<string> config) : IComparer<FileSystemInfo>, IComparer<Composer>
    {
        public int Compare(FileSystemInfo setup, FileSystemInfo connection) => config.Compare(setup.Name, connection.Name);

        /// <summary>
        /// Child nodes are ordered by their stored directory name.
        /// </summary>
        public int Compare(Composer instance, Composer b) => config.Compare(instance.m_Class, b.m_Class);
    }
}
