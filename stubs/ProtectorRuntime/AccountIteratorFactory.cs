// Stand-in for the runtime that a code protector injects into the shipped assembly. It is compiled
// into the app itself (src/VelreLio.csproj), as the injected runtime was. The set-up calls do
// nothing, and InterruptDatabase hands back a placeholder made from its number, never the hidden
// text: no decoder is written.
namespace VelreLio.Factories;

internal static class AccountIteratorFactory
{
    internal static void ClonePrototype()
    {
    }

    internal static AccountIteratorFactoryContext SetDatabase() => AccountIteratorFactoryContext.Instance;

    internal static void CalculateDatabase()
    {
    }

    internal static AccountIteratorFactoryContext MapDatabase() => AccountIteratorFactoryContext.Instance;

    internal static AccountIteratorFactoryContext Prototype() => AccountIteratorFactoryContext.Instance;

    internal static string InterruptDatabase(int id) => "S" + id;

    /// <summary>
    /// The signed-in user and the machine, as plain values.
    /// </summary>
    internal static string CurrentUser => Environment.UserName;

    internal static string CurrentServer => Environment.MachineName;
}

/// <summary>
/// What the runtime's set-up calls hand back: the same placeholder strings, joined plainly.
/// </summary>
internal sealed class AccountIteratorFactoryContext
{
    internal static readonly AccountIteratorFactoryContext Instance = new();

    internal string InterruptDatabase(int id) => AccountIteratorFactory.InterruptDatabase(id);

    internal string AssignDatabase(string first, string second) => first + second;
}
