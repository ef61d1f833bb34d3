/*
 * Names hash algorithms, with None as the default zero value.
 */
namespace GeneralCryptoShared
{
    public enum SimpleHashType
    {
        None = 0,
        Md5 = 1,
        Sha1 = 2,
        Sha256 = 3,
        Sha384 = 4,
        Sha512 = 5
    }
}
