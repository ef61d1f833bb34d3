using System.IO;
using GeneralShared.Collections;
using TelmeVik.CasePackUtilities;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace TelmeVik;

public partial class DcCustomerConfiguration
{
    /// <summary>
    /// The case pack settings read from "casePacks", one per package type.
    /// </summary>
    private readonly FixedKeyedList<CasePackPackageType, DcCustomerCasePackConfiguration> _casePacks;

    /// <summary>
    /// A package type the configuration does not list gets DcCustomerCasePackConfiguration.Defaults.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static DcCustomerCasePackConfiguration FindCasePackConfiguration(CasePackPackageType packageType, DcCustomerConfiguration cfg)
        => cfg._casePacks.ByKeyOrDefault(packageType) ?? DcCustomerCasePackConfiguration.Defaults;

    /// <summary>
    /// Creates the directory when it is missing, and proves it writable with a probe file.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static string EnsureWritableDirectory(string dir)
    {
        Directory.CreateDirectory(dir);
        string probe = Path.Combine(dir, Path.GetRandomFileName());
        File.WriteAllBytes(probe, []);
        File.Delete(probe);
        return dir;
    }

    /// <summary>
    /// Extensions compare case-insensitively, as Windows file names do.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static HashSet<string> ReadExtensions(JsonElement j, string key)
        => new(j.GetArrayOrEmpty(key, WhenEmptyCollection.Allow, x => x.AsNonBlankString()), StringComparer.OrdinalIgnoreCase);
}
