namespace GeneralDatabaseShared;

/// <summary>
/// The bare SQL text handed to the driver.
/// </summary>
public record DbRawSqlText(string RawSqlText);
