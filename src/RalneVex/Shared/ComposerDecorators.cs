using System.IO;
using Dapper;
using TelmeVik.CasePackUtilities;
using VelreLio;

namespace RalneVex.Shared;

using Composer = RalneVex.Structs.Composer;

/// <summary>
/// Builds a Composer tree over files and folders, and packs the tree into a case pack.
/// </summary>
internal static class ComposerDecorators
{
    /// <summary>
    /// The name of the pack's database in the tree's root folder.
    /// </summary>
    internal const string DatabaseName = "CaseFiles.db";

    /// <summary>
    /// Creates the working file's folder as the root node and adds each path under it: a file as a
    /// file of the root, a folder as a child node with its subfolders and files. Then reports every
    /// file of the tree in the order it is packed.
    /// </summary>
    internal static Composer Build(this FileInfo working, IEnumerable<string> paths, Action<(long I, long N, FileInfo File)> scanCallback)
    {
        var root = new Composer(working.DirectoryName, Directory.CreateDirectory(working.DirectoryName), null);
        foreach (var path in paths)
        {
            if (Directory.Exists(path))
            {
                AddFolder(root, new DirectoryInfo(path));
            }
            else
            {
                root.AddFile(new FileInfo(path));
            }
        }

        var files = AllFiles(root).ToList();
        for (var i = 0; i < files.Count; i++)
        {
            scanCallback((i, files.Count, files[i]));
        }

        return root;
    }

    /// <summary>
    /// Writes the pack's database (one CaseFiles row per file, in pack order) into the root folder,
    /// reports each file with its offset in the pack's data, and packs the database and the files
    /// into a .cpak beside the root folder.
    /// </summary>
    internal static Composer Pack(this Composer root, bool includePackInfo, Action<(int I, int N, FileInfo File), long> packCallback, string password, out FileInfo cpakFile)
    {
        var files = AllFiles(root).Select(static (x, i) => new PackedFile { Id = i + 1, Uuid = Guid.NewGuid().ToString(), FileExtension = x.Extension, FileSize = x.Length, LocalPath = x.FullName }).ToList();
        var dbFile = Path.Combine(root.DirectoryName(), DatabaseName);
        using (var db = new SqliteConnection($"Data Source={dbFile};Pooling=False"))
        {
            db.Execute("CREATE TABLE CaseFiles (Id INTEGER PRIMARY KEY, Uuid TEXT, FileExtension TEXT, FileSize INTEGER, LocalPath TEXT); CREATE TABLE ImportedCasePacks (Uuid TEXT, Info TEXT)");
            db.Execute("INSERT INTO CaseFiles (Id, Uuid, FileExtension, FileSize, LocalPath) VALUES (@Id, @Uuid, @FileExtension, @FileSize, @LocalPath)", files);
        }

        var offset = new FileInfo(dbFile).Length;
        for (var i = 0; i < files.Count; i++)
        {
            packCallback((i, files.Count, new FileInfo(files[i].LocalPath)), offset);
            offset += files[i].FileSize;
        }

        cpakFile = new FileInfo(root.DirectoryName() + CasePackHeader.DefaultFileExtensionWithDot);
        var info = new CasePackInternalInfo(Guid.NewGuid(), CasePackPackageType.Standard, root.Directory.Name, Guid.Empty, string.Empty, Guid.Empty, string.Empty, string.Empty);
        CasePackHandler.CreatePack(new CasePackCreatorOptions(info, false, password, CasePackCreator.PasswordIterations, includePackInfo, cpakFile.FullName, true, true),
            dbFile, files, new SimpleTwoStepProgress(), (_, _) => { });
        return root;
    }

    private static void AddFolder(Composer parent, DirectoryInfo directory)
    {
        var node = new Composer(directory.Name, directory, parent);
        parent.AddChild(node);
        foreach (var child in directory.GetDirectories())
        {
            AddFolder(node, child);
        }

        foreach (var file in directory.GetFiles())
        {
            node.AddFile(file);
        }
    }

    private static IEnumerable<FileInfo> AllFiles(Composer node) => node.Files().Concat(node.Children().SelectMany(AllFiles));
}
