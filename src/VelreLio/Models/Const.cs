namespace VelreLio.Models;

/// <summary>
/// Column names of the manager table (ManagerTable).
/// </summary>
internal static class Const
{
    internal const string Id = nameof(Id);
    internal const string Reference = nameof(Reference);
    internal const string Description = nameof(Description);
    internal const string GLCode = nameof(GLCode);
    internal const string CasePakRuleSet = nameof(CasePakRuleSet);
    internal const string Stage = nameof(Stage);
    internal const string LastHandled = nameof(LastHandled);
    internal const string AmountOfAssetsAllocated = nameof(AmountOfAssetsAllocated);
}
