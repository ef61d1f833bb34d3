using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using GeneralDatabaseShared;
using VelreLio;

namespace RalneVex.Utilities;

/// <summary>
/// One shared connection per database file, so every holder of the same key uses the same
/// connection and lock. A file is key + ".db" in the named folder under the program's write path.
/// </summary>
internal static class StaticConnInfoAndLockPool
{
    private static readonly ConcurrentDictionary<string, DbConnInfoAndLock> _Pool = new();

    internal static DbConnInfoAndLock Get(string key, string directory)
    {
        string file = Path.Combine(AppSpecificGlobal.WRITE_PATH, directory, key + ".db");
        return _Pool.GetOrAdd(file, static x =>
        {
            Directory.CreateDirectory(Path.GetDirectoryName(x)!);
            return new DbConnInfoAndLock(new DbConnInfo(x, $"Data Source={x}", true), CancellationToken.None);
        });
    }
}
