using System.IO;

namespace VelreLio.Models;

/// <summary>
/// The naming helpers CaseFileDbModel's factories read files and folders with.
/// </summary>
internal static class FileSystemInfoExtensions
{
    /// <summary>
    /// The lower-case extension, dot included, of name or else of the entry's own name; "" when
    /// there is none.
    /// </summary>
    internal static string LowerExtension(this FileSystemInfo info, string? name = null) => (name ?? info.Name).LowerExtension();

    internal static string LowerExtension(this string name) => Path.GetExtension(name).ToLowerInvariant();

    /// <summary>
    /// The file name without its last extension: "a.json.gz" gives "a.json".
    /// </summary>
    internal static string NameWithoutLowerExtension(this FileInfo file) => Path.GetFileNameWithoutExtension(file.Name);

    /// <summary>
    /// The name the folder is recorded under: the overridden name when one is set, else its own.
    /// </summary>
    internal static string GetOverriddenDirName(this DirectoryInfo directory, string? overriddenDirName) =>
        string.IsNullOrEmpty(overriddenDirName) ? directory.Name : overriddenDirName;

    /// <summary>
    /// The names of the folder's subfolders, which its record takes in, joined; "" when it has none.
    /// </summary>
    internal static string MergeDirs(this DirectoryInfo directory) =>
        string.Join(Path.PathSeparator, directory.EnumerateDirectories().Select(x => x.Name));

    /// <summary>
    /// Runs operation on the file at the entry's path with the state given.
    /// </summary>
    internal static TResult FilePathOperationTemplate<TState, TResult>(this FileSystemInfo path, TState state, Func<FileInfo, TState, TResult> operation) =>
        operation(new FileInfo(path.FullName), state);
}
