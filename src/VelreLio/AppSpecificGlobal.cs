using System;
using System.IO;

namespace VelreLio
{
    /// <summary>
    /// The program's data folder: its databases and its crash log are written here. It is the run
    /// mode's BaseUserDataDir; the main window runs Standalone.
    /// </summary>
    internal static class AppSpecificGlobal
    {
        internal static readonly string WRITE_PATH = TelmeVik.AppRuntimeModeInfo.Standalone.BaseUserDataDir;
    }
}
