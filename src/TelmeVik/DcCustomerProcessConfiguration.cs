/*
 * Reads the optional process settings: which extensions to process, a thread count and two further
 * string values.
 */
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
        // Without an "extensions" key, ProcessAllExtensions keeps its initial true; with one, it
        // turns false and the array's non-blank entries fill ProcessExtensionExceptions.
        if (j.TryGetProperty("extensions", out var ext))
        {
            ProcessAllExtensions = false;
            ProcessExtensionExceptions = ext.SafeEnumerateArray("e", x => Ops.GetNonBlankOrNull(x));
        }
        // These keys come from nameof and are PascalCase, unlike the lower-case "extensions"; the
        // converter maps a blank value to null.
        K = j.GetConvertedStringIfFound(nameof(K), t => Ops.GetNonBlankOrNull(t));
        C = j.GetConvertedStringIfFound(nameof(C), t => Ops.GetNonBlankOrNull(t));
        // Defaults to 1 thread when the key is absent.
        ProcessThreads = j.GetInt32IfFound(nameof(ProcessThreads)) ?? 1;
    }
}
