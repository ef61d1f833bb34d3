using System.IO;
using System.Text.Json;

namespace TelmeVik
{
    /// <summary>
    /// Being static, this class cannot be instantiated, inherited or hold instance state.
    /// </summary>
    public static class DcCustomerRetrieval
    {
        /// <summary>
        /// Reads the customer info from the local config file that DcClientRegistryValues.DebugCfgFile
        /// names. Without a file the mode's fixed backup info is used, which is null for Registered.
        /// </summary>
        public static DcCustomerBasicInfo? FromDebugCfgFile(string? debugCfgFile, AppRuntimeModeInfo mode) =>
            string.IsNullOrWhiteSpace(debugCfgFile)
                ? mode.BackupBasicInfo
                : DcCustomerBasicInfo.FromConfigFile(JsonDocument.Parse(File.ReadAllBytes(debugCfgFile)).RootElement);
    }
}
