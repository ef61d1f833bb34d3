using GeneralShared.Collections;
using GeneralShared.Extensions;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace TelmeVik;

public class DcCustomerProcessConfiguration
{
    public bool ProcessAllExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)] get;
    } = true;
    public HashSet<string> ProcessExtensionExceptions
    {
        [MethodImpl(MethodImplOptions.NoInlining)] get;
    }
    public int ProcessThreads
    {
        [MethodImpl(MethodImplOptions.NoInlining)] get;
    }
    public string K { [MethodImpl(MethodImplOptions.NoInlining)] get; }
    public string C { [MethodImpl(MethodImplOptions.NoInlining)] get; }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal DcCustomerProcessConfiguration(JsonElement j)
    {
        // If "extensions" is present, only the listed extensions are processed. If it is absent,
        // ProcessAllExtensions stays true and ProcessExtensionExceptions stays null.
        if (j.TryGetSubstring("extensions", out var ext))
        {
            ProcessAllExtensions = false;
            ProcessExtensionExceptions = ext.SafeEnumerateArray("e", x => x.BadIsBlank());
        }
        // nameof makes the property name the JSON key, so renaming K or C changes the key that is
        // read.
        K = j.SafeTryGetSubstring(nameof(K), t => t.BadIsBlank());
        C = j.SafeTryGetSubstring(nameof(C), t => t.BadIsBlank());
    }
}
