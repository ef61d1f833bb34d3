using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace GeneralCryptoShared;


/// <summary>
/// Debug assertions: active in debug builds only, so release builds rely on the explicit checks
/// that follow each call.
/// </summary>
internal static class AS
{
    [Conditional("DEBUG")]
    public static void Assert([DoesNotReturnIf(false)] bool condition, string message) => Debug.Assert(condition, message);
}
