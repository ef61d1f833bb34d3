/*
 * Pairs the bytes read by a stream transfer with an optional hash.
 */
namespace GeneralCryptoShared;

public record StreamTransferWithOptionalHashResults(long BytesRead, SimpleHash? Hash);
