/*
 * Filename takes the default zero; Priority is set to five.
 */
namespace RalneVex.Authentication
{
    internal enum ThreadAccess
    {
        Filename,
        Priority = 5
    }
}
