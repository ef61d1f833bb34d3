/*
 * Exposes the shell's logical string comparison, which orders digit runs by numeric value.
 */
using System.Runtime.InteropServices;

namespace VelreLio.States
{
    internal static class CreatorAlgoState
    {
        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
        public static extern int StrCmpLogicalW(string config, string cust);
    }
}
