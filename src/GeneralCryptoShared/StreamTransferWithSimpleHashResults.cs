/*
 * Pairs the bytes read by a stream transfer with its required hash.
 */
namespace GeneralCryptoShared;

public record StreamTransferWithSimpleHashResults(long BytesRead, SimpleHash Hash);
