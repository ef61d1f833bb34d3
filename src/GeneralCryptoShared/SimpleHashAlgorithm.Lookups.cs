using GeneralShared.Collections;

namespace GeneralCryptoShared
{
    public partial class SimpleHashAlgorithm
    {
        // The lookups that the static constructor fills from the five allowed hashers.
        private static readonly FixedKeyedList<SimpleHashType, SimpleHashAlgorithm> _byHashType; // by HashType
        private static readonly FixedKeyedList<string, SimpleHashAlgorithm> _byHashName;           // by HashName, ignoring case
        private static readonly FixedKeyedList<int, SimpleHashAlgorithm> _byBitLength;        // by BitLength
    }
}
