/*
 * Holds three fixed runtime profiles, Standalone, Registered and Unregistered, that are built once
 * in the static constructor. Each profile bundles a mode, names, an access flag, backup
 * credentials and optional backup customer info. The constructor also derives RegistryLeaf and
 * BaseUserDataDir from the given names. Unregistered reuses the instance name, user agent and
 * abbreviation of Registered, so both profiles get the same RegistryLeaf and BaseUserDataDir.
 * Because of that reuse, Registered has to be built before Unregistered.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.Json;

namespace TelmeVik;

/// <summary></summary>
public class AppRuntimeModeInfo {
    /// <summary></summary>
    public static AppRuntimeModeInfo Standalone { 
        get {
            return _standalone;
        }
    }
    /// <summary></summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly AppRuntimeModeInfo _standalone;

    /// <summary></summary>
    public static AppRuntimeModeInfo Unregistered { 
        get {
            return _unregistered;
        }
    }

    /// <summary></summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly AppRuntimeModeInfo _unregistered;

    /// <summary></summary>
    public static AppRuntimeModeInfo Registered { 
        get {
            return _registered;
        }
    }

    /// <summary></summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly AppRuntimeModeInfo _registered;

    /// <summary>"Standalone", "Registered", or "Unregistered".</summary>
    public AppRuntimeMode Mode { 
        get {
            return _mode;
        }
    }

    /// <summary></summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly AppRuntimeMode _mode;

    /// <summary></summary>
    public string AppName { 
        get {
            return _appName;
        }
    }

    /// <summary></summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string _appName;

    /// <summary></summary>
    public string SingleInstanceName { 
        get {
            return _singleInstanceName;
        }
    }

    /// <summary></summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string _singleInstanceName;

    /// <summary></summary>
    public bool FullAccess { 
        get {
            // True only for the Registered profile.
            return this._fullAccess;
        }
    }

    /// <summary></summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly bool _fullAccess;

    /// <summary></summary>
    public string UserAgentName { 
        get {
            return _userAgentName;
        }
    }

    /// <summary></summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string _userAgentName;

    /// <summary></summary>
    public string RegistryLeaf { 
        get {
            return _registryLeaf;
        }
    }

    /// <summary></summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string _registryLeaf;

    /// <summary></summary>
    public string BaseUserDataDir { 
        get {
            return _baseUserDataDir;
        }
    }

    /// <summary></summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string _baseUserDataDir;

    /// <summary></summary>
    private readonly string _safeAbbrev;

    /// <summary></summary>
    public string BackupCid { 
        get {
            // Empty for Registered, which has no backup credentials.
            return _backupCid;
        }
    }

    /// <summary></summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string _backupCid;

    /// <summary></summary>
    public string BackupKey { 
        get {
            return _backupKey;
        }
    }

    /// <summary></summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string _backupKey;

    /// <summary></summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly DcCustomerBasicInfo? _backupBasicInfo;

    /// <summary></summary>
    public DcCustomerBasicInfo? BackupBasicInfo { 
        get {
            // Null only for the Registered profile.
            return _backupBasicInfo;
        }
    }

    /// <summary></summary>
    static AppRuntimeModeInfo() {
        // Parses fixed JSON whose Cfg is an object rather than a string, so DcCustomerBasicInfo
        // never calls the supplied decryptor for it. Since a decryptor is still passed, FromFile
        // ends up false.
        DcCustomerBasicInfo standaloneInfo = CreateBackupBasicInfo(
            "{\"Name\":\"STANDALONE_NAME_PLACEHOLDER\",\"Uuid\":\"00000000-0000-0000-0000-000000000000\",\"Cfg\":{}}",
            "{}",
            Guid.Empty);
        DcCustomerBasicInfo unregisteredInfo = CreateBackupBasicInfo(
            "{\"Name\":\"UNREGISTERED_NAME_PLACEHOLDER\",\"Uuid\":\"00000000-0000-0000-0000-000000000000\",\"Cfg\":{}}",
            "{}",
            Guid.Empty);
        _standalone = new AppRuntimeModeInfo(AppRuntimeMode.Standalone, "STANDALONE_APP_NAME_PLACEHOLDER", "STANDALONE_INSTANCE_PLACEHOLDER", false,
            "STANDALONE_USER_AGENT_PLACEHOLDER", "STANDALONE_ABBREV_PLACEHOLDER", "STANDALONE_BACKUP_CID_PLACEHOLDER", "STANDALONE_BACKUP_KEY_PLACEHOLDER", standaloneInfo);
        // Registered is the only profile with full access, and it carries empty backup credentials
        // and no backup info.
        _registered = new AppRuntimeModeInfo(AppRuntimeMode.Registered, "REGISTERED_APP_NAME_PLACEHOLDER", "REGISTERED_INSTANCE_PLACEHOLDER", true,
            "REGISTERED_USER_AGENT_PLACEHOLDER", "REGISTERED_ABBREV_PLACEHOLDER", string.Empty, string.Empty, null);
        // This must run after _registered is assigned: it reads Registered's properties, and
        // reading them earlier would dereference a null field and throw.
        _unregistered = new AppRuntimeModeInfo(AppRuntimeMode.Unregistered, "UNREGISTERED_APP_NAME_PLACEHOLDER", Registered.SingleInstanceName, false,
            Registered.UserAgentName, Registered._safeAbbrev, "UNREGISTERED_BACKUP_CID_PLACEHOLDER", "UNREGISTERED_BACKUP_KEY_PLACEHOLDER", unregisteredInfo);
    }

    /// <summary></summary>
    private AppRuntimeModeInfo(AppRuntimeMode mode, string appName, string singleInstanceName, bool fullAccess,
        string userAgentName, string safeAbbrev, string backupCid, string backupKey, DcCustomerBasicInfo? backupBasicInfo) {
        _mode = mode;
        this._appName = appName;
        _singleInstanceName = singleInstanceName;
        this._fullAccess = fullAccess;
        _userAgentName = userAgentName;
        this._safeAbbrev = safeAbbrev;
        // Joins the abbreviation and instance name with an underscore, so "AB" and "Inst" give
        // "AB_Inst". DcClientRegistryValues uses this as the current-user registry subkey and as
        // part of its encryption password.
        this._registryLeaf = $"{safeAbbrev}_{singleInstanceName}";
        // A folder named after the user agent under the local application data folder. Profiles
        // that share a user agent share this folder.
        this._baseUserDataDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), userAgentName);
        this._backupCid = backupCid;
        this._backupKey = backupKey;
        this._backupBasicInfo = backupBasicInfo;
    }

    /// <summary></summary>
    private static DcCustomerBasicInfo CreateBackupBasicInfo(string info, string cfg, Guid template) {
        // The root element comes from parsing info. The decryptor ignores the bytes it receives
        // and parses cfg again on every call.
        return new DcCustomerBasicInfo(
            JsonDocument.Parse(info).RootElement,
            encryptedData => JsonDocument.Parse(cfg).RootElement);
    }
}
