namespace VelreLio.Models;

/// <summary>
/// One case as the case list, the case file browser and the case pack windows show it.
/// </summary>
public class CaseModel
{
    internal long CaseId { get; init; }

    internal string CaseCustomer { get; init; } = null!;

    internal int EmbeddedCasePakCount { get; init; }
}
