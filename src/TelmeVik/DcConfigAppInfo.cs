namespace TelmeVik;

/// <summary></summary>
public class DcConfigAppInfo {
    /// <summary></summary>
    public const string CmdLineArgCid = "--cid";

    /// <summary></summary>
    public const string CmdLineArgKey = "--k";

    /// <summary></summary>
    public const string AppName = "DataCentralConfig.exe";
}
