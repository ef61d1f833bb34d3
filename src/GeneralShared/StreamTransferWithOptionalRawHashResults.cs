/*
 * Reports how many bytes a stream transfer read, with a hash.
 */
namespace GeneralShared;
public record StreamTransferWithOptionalRawHashResults(long BytesRead, byte[] Hash);
