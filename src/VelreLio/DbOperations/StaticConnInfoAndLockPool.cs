using System.Collections.Concurrent;
using GeneralDatabaseShared;

namespace VelreLio.DbOperations;

/// <summary>
/// The open databases of the program, each under its key, shared by every store that asks for it.
/// </summary>
internal static class StaticConnInfoAndLockPool
{
    private static readonly ConcurrentDictionary<string, DbConnInfoAndLock> m_ConnModel = new();

    internal static void RegisterProperty(string key, DbConnInfoAndLock connInfo) => m_ConnModel[key] = connInfo;

    /// <summary>
    /// Throws when nothing is registered under the key; description names the database in the
    /// message.
    /// </summary>
    internal static DbConnInfoAndLock SeekProperty(string key, string description)
        => m_ConnModel.TryGetValue(key, out var connInfo) ? connInfo : throw new InvalidOperationException($"{description}: no database is open for {key}");
}
