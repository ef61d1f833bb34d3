using System;
using System.IO;

namespace VelreLio
{
    /// <summary>
    /// The program's data folder: its databases and its crash log are written here.
    /// </summary>
    internal static class AppSpecificGlobal
    {
        internal static readonly string WRITE_PATH = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "VelreLio");
    }
}
