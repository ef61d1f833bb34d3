using System.Runtime.CompilerServices;

namespace RalneVex.Composer;

internal class IssuerAttrComp
{
    /// <summary>
    /// Throws ArgumentOutOfRangeException for a token that isn't a valid type token in that module.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static System.RuntimeTypeHandle ForgotTemplate(int token) => _WatcherAnnotation.GetRuntimeTypeHandleFromMetadataToken(token);

    /// <summary>
    /// A token naming anything other than a field in the same module throws.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static System.RuntimeFieldHandle PrepareTemplate(int token) => _WatcherAnnotation.GetRuntimeFieldHandleFromMetadataToken(token);

    /// <summary>
    /// The first module of the assembly is its manifest module, so tokens passed to the resolvers
    /// below must come from that module.
    /// </summary>
    internal static System.ModuleHandle _WatcherAnnotation = typeof(IssuerAttrComp).Assembly.GetModules()[0].ModuleHandle;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IssuerAttrComp()
    {
    }
}
