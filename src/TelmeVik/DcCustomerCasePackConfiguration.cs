/*
 * Holds the settings for creating and importing case packs: a package type, password length
 * limits, iteration counts for the password and passwordless cases, and flags for hash checks. The
 * static constructor builds one Defaults instance through the private empty constructor and an
 * object initializer. The JSON constructor then reads each value and falls back to the matching
 * Defaults value whenever a lookup returns null. All properties are init-only, so an instance
 * cannot change once it is built.
 */
using System.Runtime.CompilerServices;
using System.Diagnostics.Contracts;
using System.Linq.Expressions;
using TelmeVik.CasePackUtilities;
using System.Text.Json;
using GeneralShared;

namespace TelmeVik {
  public class DcCustomerCasePackConfiguration
  {
    #region Statics
    /// <summary>
    /// Built once by the static constructor and read by the JSON constructor for its fallbacks, so
    /// every integer and boolean property must be set here.
    /// </summary>
    private static readonly DcCustomerCasePackConfiguration _Defaults;

    public static DcCustomerCasePackConfiguration Defaults {
      [MethodImpl(MethodImplOptions.AggressiveInlining)] get => _Defaults;
    }
    #endregion

    /// <summary>
    /// Init-only like every property below, so values can be set only by a constructor or an object
    /// initializer.
    /// </summary>
    public CasePackPackageType PackageType { [MethodImpl(MethodImplOptions.AggressiveInlining)] get; [MethodImpl(MethodImplOptions.AggressiveInlining)] init; }

    public int MinRecommendedPasswordLength { [MethodImpl(MethodImplOptions.AggressiveInlining)] get; [MethodImpl(MethodImplOptions.AggressiveInlining)] init; }

    public int MinPasswordLength { [MethodImpl(MethodImplOptions.AggressiveInlining)] get; [MethodImpl(MethodImplOptions.AggressiveInlining)] init; }

    public int MaxPasswordLength { [MethodImpl(MethodImplOptions.AggressiveInlining)] get; [MethodImpl(MethodImplOptions.AggressiveInlining)] init; }

    public int PasswordIterationCount { [MethodImpl(MethodImplOptions.AggressiveInlining)] get; [MethodImpl(MethodImplOptions.AggressiveInlining)] init; }

    public int PasswordlessIterationCount { [MethodImpl(MethodImplOptions.AggressiveInlining)] get; [MethodImpl(MethodImplOptions.AggressiveInlining)] init; }

    public bool RequirePassword { [MethodImpl(MethodImplOptions.AggressiveInlining)] get; [MethodImpl(MethodImplOptions.AggressiveInlining)] init; }

    public bool VerifyHashOnImport { [MethodImpl(MethodImplOptions.AggressiveInlining)] get; [MethodImpl(MethodImplOptions.AggressiveInlining)] init; }

    public bool VerifyHashOnCreation { [MethodImpl(MethodImplOptions.AggressiveInlining)] get; [MethodImpl(MethodImplOptions.AggressiveInlining)] init; }

    public bool RequireHashOnCreation { [MethodImpl(MethodImplOptions.AggressiveInlining)] get; [MethodImpl(MethodImplOptions.AggressiveInlining)] init; }

    #region Constructors
    /// <summary>
    /// Used by the static constructor, whose object initializer needs a constructor that sets
    /// nothing so the init accessors can fill each value.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private DcCustomerCasePackConfiguration() { }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public DcCustomerCasePackConfiguration(JsonElement j) {
      // PackageType is required; every other value left out keeps its default.
      PackageType = j.GetEnum<CasePackPackageType>(nameof(PackageType));
      // Example: if the JSON has no MinRecommendedPasswordLength, the lookup yields null and the
      // value becomes 10 from Defaults.
      MinRecommendedPasswordLength = j.GetInt32IfFound(nameof(MinRecommendedPasswordLength)) ?? Defaults.MinRecommendedPasswordLength;
      MinPasswordLength = j.GetInt32IfFound(nameof(MinPasswordLength)) ?? Defaults.MinPasswordLength;
      MaxPasswordLength = j.GetInt32IfFound(nameof(MaxPasswordLength)) ?? Defaults.MaxPasswordLength;
      PasswordIterationCount = j.GetInt32IfFound(nameof(PasswordIterationCount)) ?? Defaults.PasswordIterationCount;
      PasswordlessIterationCount = j.GetInt32IfFound(nameof(PasswordlessIterationCount)) ?? Defaults.PasswordlessIterationCount;
      RequirePassword = j.GetBooleanIfFound(nameof(RequirePassword)) ?? Defaults.RequirePassword;
      VerifyHashOnImport = j.GetBooleanIfFound(nameof(VerifyHashOnImport)) ?? Defaults.VerifyHashOnImport;
      VerifyHashOnCreation = j.GetBooleanIfFound(nameof(VerifyHashOnCreation)) ?? Defaults.VerifyHashOnCreation;
      RequireHashOnCreation = j.GetBooleanIfFound(nameof(RequireHashOnCreation)) ?? Defaults.RequireHashOnCreation;
    }

    /// <summary>
    /// The runtime runs this before Defaults is first read, so the JSON constructor's fallbacks see
    /// these values.
    /// </summary>
    static DcCustomerCasePackConfiguration() {
      // PackageType None is never used as a fallback, because the JSON constructor reads
      // PackageType without one.
      _Defaults = new DcCustomerCasePackConfiguration {
        PackageType = CasePackPackageType.None,
        MinRecommendedPasswordLength = 10,
        MinPasswordLength = 10,
        MaxPasswordLength = 1024,
        PasswordIterationCount = 2000000,
        PasswordlessIterationCount = 1,
        RequirePassword = false,
        VerifyHashOnImport = true,
        VerifyHashOnCreation = true,
        RequireHashOnCreation = true,
      };
    }
    #endregion
  }
}
