/*
 * Names HTTP headers; InstallToken is the only member, valued zero.
 */
namespace GeneralShared.Collections
{
    public enum HttpHeaderName
    {
        InstallToken = 0
    }
}
