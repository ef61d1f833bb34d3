/*
 * Builds a condition fragment from a column, the filter's Condition text and a trailing connector,
 * ready for chaining.
 */
using RalneVex.Dictionaries;
using VelreLio.Factories;

namespace RalneVex.Mappers;

internal static class FactoryModel
{
    static FactoryModel()
    {
        AccountIteratorFactory.ClonePrototype();
        AccountIteratorFactory.SetDatabase();
    }

    internal static string DeletionCondition(
      InvocationModel filter,
      string connector = "and",
      string column = "DeletionActionId")
    {
      // With defaults and a Condition of "= 3", this yields "DeletionActionId = 3 and", with the
      // connector at the end.
      return $"{column} {filter.Condition} {connector}";
    }
}
