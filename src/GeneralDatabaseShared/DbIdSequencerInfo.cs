/*
 * Names an enum member together with the table and id column that a sequencer reads its starting
 * maximum from.
 */
namespace GeneralDatabaseShared;

public class DbIdSequencerInfo<T> where T : struct, Enum
{
    public T Table { get; }

    public string TableName { get; }

    public string ColumnName { get; }

    public DbIdSequencerInfo(T table, string tableName, string columnName)
    {
        Table = table;
        TableName = tableName;
        ColumnName = columnName;
    }
}
