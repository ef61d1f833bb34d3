/*
 * Groups a database file, its connection string and a WAL-mode flag.
 */
namespace GeneralDatabaseShared;

public record DbConnInfo(string DbFile, string DbConnString, bool WalMode);
