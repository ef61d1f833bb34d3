using System;
using System.IO;

namespace VelreLio;

/// <summary>
/// The files of one case pack: the pack itself and the database copy that goes into it. Throws
/// for a path that names no file.
/// </summary>
internal class ProjectFileNames
{
    internal ProjectFileNames(string path)
    {
        PackFile = Path.GetFullPath(path);
        if (Path.GetFileName(PackFile).Length == 0)
        {
            throw new ArgumentException($"'{path}' names no file.", nameof(path));
        }

        DatabaseFile = PackFile + ".db";
    }

    internal string PackFile { get; }

    internal string DatabaseFile { get; }
}
