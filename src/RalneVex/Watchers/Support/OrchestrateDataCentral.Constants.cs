namespace OrchestrateDataCentral.Constants;

/// <summary>
/// The kinds of entry written to the event journal.
/// </summary>
internal enum RefDatabaseTypes
{
    EventJournalStageChange
}

/// <summary>
/// The ManagerTable columns that an update can set, each named as its column.
/// </summary>
internal enum ThemeType
{
    Reference,
    Description,
    GLCode,
    CasePakRuleSet,
    Stage,
    LastHandled,
    AmountOfAssetsAllocated
}
