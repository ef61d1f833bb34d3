using System.Runtime.CompilerServices;

internal sealed class FactoryStartup
{
    /// <summary>
    /// Runs once, before first use. If ClonePrototype throws, SetDatabase never runs and the type
    /// stays unusable for the process.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    static FactoryStartup()
    {
        VelreLio.Factories.AccountIteratorFactory.ClonePrototype();
        VelreLio.Factories.AccountIteratorFactory.SetDatabase();
    }
}
