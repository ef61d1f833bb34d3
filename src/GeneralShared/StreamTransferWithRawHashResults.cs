namespace GeneralShared
{
	//
	// Summary:
	//     Result of a stream transfer: the number of bytes read and the raw hash of the
	//     transferred data.
	//
	public record StreamTransferWithRawHashResults( long BytesRead, byte[] Hash );
}
