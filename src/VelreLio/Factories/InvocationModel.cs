namespace VelreLio.Factories;

/// <summary>
/// Which records a query takes by their DeletionActionId: Condition is the condition written
/// after the column, e.g. "IS NULL" for records that are not deleted.
/// </summary>
internal class InvocationModel
{
    internal static readonly InvocationModel Existing = new("IS NULL");
    internal static readonly InvocationModel Deleted = new("IS NOT NULL");

    internal string Condition { get; }

    private InvocationModel(string condition) => Condition = condition;
}
