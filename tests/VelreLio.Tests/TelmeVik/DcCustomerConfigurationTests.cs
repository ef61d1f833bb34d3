using System.Text.Json;
using System.Text.Json.Nodes;
using TelmeVik;
using TelmeVik.CasePackUtilities;

namespace VelreLio.Tests.TelmeVik;

public class DcCustomerConfigurationTests : IDisposable
{
    /// <summary>
    /// The folder is not created here; only some tests create it, so Dispose checks that it exists
    /// first.
    /// </summary>
    private readonly string _dir = Path.Combine(Path.GetTempPath(), "tv-cfg-" + Guid.NewGuid().ToString("N"));

    /// <summary>
    /// Deliberate quirks: a dotless extension key, a blank process extension, a priority with empty
    /// Text, and an action bound to a key that has no binding.
    /// </summary>
    private JsonObject SampleCfg() => new()
    {
        ["storageDirUnescaped"] = Path.Combine(_dir, "store"),
        ["playVideoExtensions"] = new JsonArray(".mp4", ".mov"),
        ["playAudioExtensions"] = new JsonArray(".mp3"),
        ["showImageExtensions"] = new JsonArray(".png"),
        ["externallyLaunchedExtensions"] = new JsonArray(".docx"),
        ["allowDeletionOfOriginFiles"] = false,
        ["maxIterationCountForCasePakImport"] = 5000,
        ["extensionToFileType"] = new JsonObject { ["mp4"] = "Video", [".pdf"] = "Document" },
        ["processInfo"] = new JsonObject { ["extensions"] = new JsonArray("mp4", " "), ["K"] = "key", ["ProcessThreads"] = 3 },
        ["keyBindings"] = new JsonArray(
            new JsonObject { ["Id"] = "rename", ["UiDisplay"] = "Ctrl+R", ["Control"] = true, ["KeyCode"] = 82 },
            new JsonObject { ["Id"] = "high", ["Alt"] = true, ["Shift"] = true, ["KeyCode"] = 72 }),
        ["priorities"] = new JsonArray(new JsonObject { ["Name"] = "High", ["Text"] = "", ["KeyBinding"] = "high" }),
        ["keyBindingActions"] = new JsonArray(
            new JsonObject { ["key"] = "rename", ["text"] = "renamefile" },
            new JsonObject { ["key"] = "not-configured", ["text"] = "DeleteFiles" }),
        ["casePacks"] = new JsonArray(new JsonObject { ["PackageType"] = "Standard", ["MinPasswordLength"] = 12, ["RequirePassword"] = true }),
    };

    /// <summary>
    /// Wraps the cfg in a minimal customer object with an all-zero Uuid. Only Cfg is returned.
    /// </summary>
    private static DcCustomerConfiguration Read(JsonObject cfg) =>
        DcCustomerBasicInfo.FromConfigFile(JsonDocument.Parse(new JsonObject { ["Name"] = "ABC", ["Uuid"] = Guid.Empty.ToString(), ["Cfg"] = cfg }.ToJsonString()).RootElement).Cfg;

    [Fact]
    public void ConfigFileGivesItsValues()
    {
        Directory.CreateDirectory(_dir);
        string file = Path.Combine(_dir, "cfg.json");
        var uuid = Guid.NewGuid();
        File.WriteAllText(file, new JsonObject { ["Name"] = "ABC", ["ShareName"] = "Share", ["Uuid"] = uuid.ToString(), ["Cfg"] = SampleCfg() }.ToJsonString());

        var info = DcCustomerRetrieval.FromDebugCfgFile(file, AppRuntimeModeInfo.Standalone)!;
        var cfg = info.Cfg;

        Assert.True(info.FromFile);
        Assert.Equal(("ABC", "Share", uuid), (info.AbbreviatedName, info.ShareName, info.Uuid));
        Assert.Equal(Path.Combine(_dir, "store"), cfg.StorageDirUnescaped);
        // Reading the file creates the storage folder.
        Assert.True(Directory.Exists(cfg.StorageDirUnescaped));
        // Extension lookups ignore case: ".MP4" matches the configured ".mp4".
        Assert.Contains(".MP4", cfg.PlayVideoExtensions);
        // The internally playable set is the union of the video, audio and image lists. The
        // externally launched ".docx" is not in it.
        Assert.Equal(new[] { ".mov", ".mp3", ".mp4", ".png" }, cfg.InternallyPlayableExtensions.Order());
        Assert.Contains(".docx", cfg.ExternallyLaunchedExtensions);
        Assert.False(cfg.AllowDeletionOfOriginFiles);
        // This flag is absent from the sample, so the asserted true is its default.
        Assert.True(cfg.AllowInternallyPlayableFilesToBeLaunchedExternally);
        Assert.Equal(5000, cfg.MaxIterationCountForCasePakImport);
        // "mp4" gains a leading dot, ".pdf" is kept as given, and the keys stay in file order.
        Assert.Equal(new[] { ".mp4", ".pdf" }, cfg.ExtensionToFileType.Keys);
        Assert.Equal("Video", cfg.ExtensionToFileType.ByKey(".mp4"));

        Assert.False(cfg.ProcessInfo!.ProcessAllExtensions);
        // The blank " " entry is dropped, not refused.
        Assert.Equal(new[] { "mp4" }, cfg.ProcessInfo.ProcessExtensionExceptions);
        // C is absent from processInfo and reads as null.
        Assert.Equal(("key", (string?)null, 3), (cfg.ProcessInfo.K, cfg.ProcessInfo.C, cfg.ProcessInfo.ProcessThreads));

        var rename = cfg.KeyBindings.FindById("rename")!;
        Assert.Equal("Ctrl+R", rename.UiDisplay);
        // Only the second flag set matches rename, whose only modifier is Control. Setting the
        // first flag as well finds nothing, so modifiers must match exactly.
        Assert.Same(rename, cfg.KeyBindings.FindByKeyCombo(new KeyboardPressedKeyCombo(false, true, false, false, 82)));
        Assert.Null(cfg.KeyBindings.FindByKeyCombo(new KeyboardPressedKeyCombo(true, true, false, false, 82)));
        Assert.Null(cfg.KeyBindings.FindById("missing"));

        var high = cfg.PredefinedPrioritiesByName.ByKey("High");
        // A priority refers to its binding by id and resolves to the same instance.
        Assert.Same(cfg.KeyBindings.GetById("high"), high.KeyBinding);

        // The action whose key has no binding is dropped. "renamefile" still matches RenameFile
        // despite its case.
        var action = Assert.Single(cfg.KeyBindingActions);
        Assert.Equal((DcBindingActionType.RenameFile, rename), (action.ActionType, action.KeyBinding));

        var standard = cfg.GetCasePackConfig(CasePackPackageType.Standard);
        Assert.Equal((12, true), (standard.MinPasswordLength, standard.RequirePassword));
        // An iteration count left out of a case pack entry falls back to the default.
        Assert.Equal(DcCustomerCasePackConfiguration.Defaults.PasswordIterationCount, standard.PasswordIterationCount);
        // A package type with no entry gets the Defaults instance itself.
        Assert.Same(DcCustomerCasePackConfiguration.Defaults, cfg.GetCasePackConfig(CasePackPackageType.Presentation));
    }

    [Fact]
    public void WithoutFileTheModesBackupInfoIsUsed()
    {
        // With no file, Standalone mode falls back to info with no storage folder and no key
        // bindings.
        var info = DcCustomerRetrieval.FromDebugCfgFile(null, AppRuntimeModeInfo.Standalone)!;
        Assert.False(info.FromFile);
        Assert.Null(info.Cfg.StorageDirUnescaped);
        Assert.Empty(info.Cfg.KeyBindings.BindingsById);
        // A blank path in Registered mode gives no info at all.
        Assert.Null(DcCustomerRetrieval.FromDebugCfgFile(" ", AppRuntimeModeInfo.Registered));
    }

    [Theory]
    [InlineData("storageDirUnescaped")]
    [InlineData("priorityName")]
    [InlineData("priorityKeyBinding")]
    [InlineData("keyCode")]
    [InlineData("actionType")]
    [InlineData("packageType")]
    [InlineData("extension")]
    public void MissingRequiredValueIsRefused(string what)
    {
        var cfg = SampleCfg();
        switch (what)
        {
            // A whitespace-only path counts as missing.
            case "storageDirUnescaped": cfg["storageDirUnescaped"] = "  "; break;
            case "priorityName": cfg["priorities"]![0]!.AsObject().Remove("Name"); break;
            // An empty KeyBinding is refused, although the sample's empty Text is accepted.
            case "priorityKeyBinding": cfg["priorities"]![0]!["KeyBinding"] = ""; break;
            case "keyCode": cfg["keyBindings"]![1]!.AsObject().Remove("KeyCode"); break;
            // An unknown action name is refused, whereas an action for an unbound key is only
            // dropped.
            case "actionType": cfg["keyBindingActions"]![0]!["text"] = "Explode"; break;
            case "packageType": cfg["casePacks"]![0]!.AsObject().Remove("PackageType"); break;
            // A blank extension key is refused, unlike the blank process extension entry, which is
            // dropped.
            case "extension": cfg["extensionToFileType"]!["  "] = "Nothing"; break;
        }

        // Any exception type passes.
        Assert.ThrowsAny<Exception>(() => Read(cfg));
    }

    public void Dispose()
    {
        if (Directory.Exists(_dir)) Directory.Delete(_dir, true);
    }
}
