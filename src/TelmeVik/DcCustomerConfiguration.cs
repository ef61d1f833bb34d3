/*
 * Builds the customer settings from one JSON object in the constructor, and each absent key falls
 * back to a default. Extension lists are read per kind and then merged into one case-insensitive
 * set of the kinds the app handles itself. Key bindings are read before priorities and key-binding
 * actions, because both resolve their bindings against the KeyBindings list that is already built.
 * Case-pack settings are stored keyed by package type and are reached through GetCasePackConfig.
 */
using GeneralShared.Collections;
using GeneralShared.Extensions;
using GeneralShared.OrchestrateShared;
using TelmeVik.CasePackUtilities;
using TelmeVik.Helpers;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace TelmeVik;

public partial class DcCustomerConfiguration
{
    public TagTemplateConfigurationList Tags
    {
        [MethodImpl(MethodImplOptions.NoInlining)] get;
    }
    public HashSet<string> PlayVideoExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)] get;
    }
    public HashSet<string> PlayAudioExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)] get;
    }
    public HashSet<string> ShowImageExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)] get;
    }
    public HashSet<string> InternallyPlayableExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)] get;
    }
    public HashSet<string> ExternallyLaunchedExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)] get;
    }
    /// <summary>
    /// Starts as true, and the constructor falls back to the property itself, so a missing JSON key
    /// leaves it true; the same holds for AllowDeletionOfOriginFiles and FullErrorMessages.
    /// </summary>
    public bool AllowInternallyPlayableFilesToBeLaunchedExternally
    {
        [MethodImpl(MethodImplOptions.NoInlining)] get;
    } = true;
    public DcCustomerProcessConfiguration? ProcessInfo
    {
        [MethodImpl(MethodImplOptions.NoInlining)] get;
    }
    public int InfoThreads { [MethodImpl(MethodImplOptions.NoInlining)] get; }
    public int HashThreads { [MethodImpl(MethodImplOptions.NoInlining)] get; }
    public string? StorageDirUnescaped { [MethodImpl(MethodImplOptions.NoInlining)] get; }
    public bool AllowDeletionOfOriginFiles { [MethodImpl(MethodImplOptions.NoInlining)] get; } = true;
    public string? DefaultRootFolderName { [MethodImpl(MethodImplOptions.NoInlining)] get; }
    public int AutoAttemptPasswordlessCasePakThreshold { [MethodImpl(MethodImplOptions.NoInlining)] get; }
    public int MaxIterationCountForCasePakImport { [MethodImpl(MethodImplOptions.NoInlining)] get; }
    public bool FullErrorMessages { [MethodImpl(MethodImplOptions.NoInlining)] get; } = true;
    public FixedOrderedDictionary<string, string> ExtensionToFileType
    {
        [MethodImpl(MethodImplOptions.NoInlining)] get;
    }
    public DcCustomerConfigKeyBindingList KeyBindings
    {
        [MethodImpl(MethodImplOptions.NoInlining)] get;
    }
    public FixedKeyedList<string, DcCustomerPriorityConfiguration> PredefinedPrioritiesByName
    {
        [MethodImpl(MethodImplOptions.NoInlining)] get;
    }
    public IReadOnlyList<DcCustomerKeyBindingActionConfiguration> KeyBindingActions
    {
        [MethodImpl(MethodImplOptions.NoInlining)] get;
    }
    /// <summary>
    /// Every value is optional, so an empty object gives the defaults; a value that is present must
    /// be valid.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public DcCustomerConfiguration(JsonElement j)
    {
        // Applied only when the key is present: a blank value throws, otherwise environment
        // variables are expanded (with HOME set to /srv, %HOME%/data becomes /srv/data) and the
        // result goes through EnsureWritableDirectory.
        StorageDirUnescaped = j.GetConvertedStringIfFound("storageDirUnescaped", s => EnsureWritableDirectory(Environment.ExpandEnvironmentVariables(Ops.GetNonBlankOrNull(s) ?? throw new Exception(StorageSettingsMessages.StorageDirMustBeSet))));
        Tags = new(j.GetArrayOrEmpty("tags", WhenEmptyCollection.Allow, TagTemplateConfiguration.FromJson));
        // These three must be read before the merge below, which builds the union from them.
        PlayVideoExtensions = ReadExtensions(j, "playVideoExtensions");
        PlayAudioExtensions = ReadExtensions(j, "playAudioExtensions");
        ShowImageExtensions = ReadExtensions(j, "showImageExtensions");
        // The app plays or shows these three kinds itself.
        InternallyPlayableExtensions = new(PlayVideoExtensions.Concat(PlayAudioExtensions).Concat(ShowImageExtensions), StringComparer.OrdinalIgnoreCase);
        ExternallyLaunchedExtensions = ReadExtensions(j, "externallyLaunchedExtensions");
        AllowInternallyPlayableFilesToBeLaunchedExternally = j.GetBooleanIfFound("allowInternallyPlayableFilesToBeLaunchedExternally") ?? AllowInternallyPlayableFilesToBeLaunchedExternally;
        ProcessInfo = j.GetNonNullObjectIfFound("processInfo", x => new DcCustomerProcessConfiguration(x));
        // Thread counts default to 1 when absent; a value that is present is taken as it is, with
        // no range check here.
        InfoThreads = j.GetInt32IfFound("infoThreads") ?? 1;
        HashThreads = j.GetInt32IfFound("hashThreads") ?? 1;
        AllowDeletionOfOriginFiles = j.GetBooleanIfFound("allowDeletionOfOriginFiles") ?? AllowDeletionOfOriginFiles;
        DefaultRootFolderName = j.GetNonBlankStringIfFound("defaultRootFolderName");
        // Both case-pack limits fall back to the shared values in
        // DcCustomerCasePackConfiguration.Defaults.
        AutoAttemptPasswordlessCasePakThreshold = j.GetInt32IfFound("autoAttemptPasswordlessCasePakThreshold") ?? DcCustomerCasePackConfiguration.Defaults.PasswordlessIterationCount;
        MaxIterationCountForCasePakImport = j.GetInt32IfFound("maxIterationCountForCasePakImport") ?? DcCustomerCasePackConfiguration.Defaults.PasswordIterationCount;
        FullErrorMessages = j.GetBooleanIfFound("fullErrorMessages") ?? FullErrorMessages;
        ExtensionToFileType = ReadExtensionToFileType(j, "extensionToFileType");
        // Must stay above the priorities and key-binding actions: ReadPriority and
        // ReadKeyBindingAction read this property, which would still be null if they ran first.
        KeyBindings = new(j.GetArrayOrEmpty("keyBindings", WhenEmptyCollection.Allow, DcCustomerConfigKeyBinding.FromJson));
        PredefinedPrioritiesByName = new(j.GetArrayOrEmpty("priorities", WhenEmptyCollection.Allow, ReadPriority), x => x.Name);
        // Parse may return null, and OfType drops those entries, so this list can be shorter than
        // the JSON array.
        KeyBindingActions = j.GetArrayOrEmpty("keyBindingActions", WhenEmptyCollection.Allow, ReadKeyBindingAction).OfType<DcCustomerKeyBindingActionConfiguration>().ToList();
        _casePacks = new(j.GetArrayOrEmpty("casePacks", WhenEmptyCollection.Allow, x => new DcCustomerCasePackConfiguration(x)), x => x.PackageType);
    }
    /// <summary>
    /// Makes every converted entry start with a dot, so "mp4" and ".mp4" both give ".mp4"; a blank
    /// entry throws.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static GeneralShared.Collections.FixedOrderedDictionary<string, string> ReadExtensionToFileType(JsonElement j, string key) => j.SafeGetFixedOrderedDictionary(key, x =>
      {
          var extension = Ops.GetNonBlankOrNull(x) ?? throw new Exception(ExtensionSettingsMessages.ExtensionMustNotBeEmptyString);
          return extension.StartsWith('.') ? extension : "." + extension;
      });

    /// <summary>
    /// An instance method rather than a static one, because it needs the KeyBindings the
    /// constructor has already built to resolve each priority's binding.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    DcCustomerPriorityConfiguration ReadPriority(JsonElement config)
    {
        return new(config, KeyBindings);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    DcCustomerKeyBindingActionConfiguration? ReadKeyBindingAction(JsonElement j) => DcCustomerKeyBindingActionConfiguration.Parse(j, KeyBindings);

    /// <summary>
    /// Hands the requested package type to FindCasePackConfiguration, together with this
    /// configuration.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public DcCustomerCasePackConfiguration GetCasePackConfig(CasePackPackageType packageType)
    {
        return FindCasePackConfiguration(packageType, this);
    }
}
