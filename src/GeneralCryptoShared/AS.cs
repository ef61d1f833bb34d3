using System.Diagnostics;

namespace GeneralCryptoShared;


/// <summary>
/// Debug assertions: active in debug builds only. A failed one is written to the debug output and
/// does not end the process, so the explicit checks that follow each call throw.
/// </summary>
internal static class AS
{
    [Conditional("DEBUG")]
    public static void Assert(bool condition, string message) => Debug.WriteLineIf(!condition, message);
}
