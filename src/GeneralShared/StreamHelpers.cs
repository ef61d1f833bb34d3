/*
 * Reads streams into byte arrays and copies streams onward, optionally hashing the data on the
 * way. The read helpers build StreamTransferOptions and call the buffer overload of CopyTo: the
 * Force variants set MinBytesToRead so a short stream throws EndOfStreamException, while the OrEof
 * variants accept whatever arrives. The copy helpers go through the stream overload of CopyTo,
 * which walks the source in chunks, hands each chunk to the destination and to every extra
 * operation, reports progress and puts the source position back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Threading;

namespace GeneralShared
{
	//
	// Summary:
	//     Extra useful read-related methods for streams, as well as copy helpers with
	//     optional hashing of the transferred data.
	//
	public static class StreamHelpers
	{
		/// <summary>
		/// Differs from ReadBytesOrEof only in MinBytesToRead. The return value is the count
		/// CopyTo reports.
		/// </summary>
		[MethodImpl( MethodImplOptions.AggressiveInlining )]
		public static int ReadBytesForce( this Stream stream, byte[] buffer, int offset = 0, int? count = null )
		{
			// Minimum and limit are the same count, so the call returns exactly that many bytes or
			// throws; with no count it fills the buffer from offset to its end.
			var transferOptions = new StreamTransferOptions { CancelToken = CancellationToken.None, MinBytesToRead = count ?? buffer.Length - offset, StartOffset = offset, StopTransferringAfterReadingThisManyBytes = count ?? buffer.Length - offset };
			return stream.CopyTo( buffer, transferOptions );
		}

		[MethodImpl( MethodImplOptions.AggressiveInlining )]
		public static int ReadBytesOrEof( this Stream stream, byte[] buffer, int offset = 0, int? count = null )
		{
			// A MinBytesToRead of 0 means end of stream never throws; the returned count may be
			// smaller than requested, down to 0.
			var transferOptions = new StreamTransferOptions { CancelToken = CancellationToken.None, MinBytesToRead = 0, StartOffset = offset, StopTransferringAfterReadingThisManyBytes = count ?? buffer.Length - offset };
			return stream.CopyTo( buffer, transferOptions );
		}

		[MethodImpl( MethodImplOptions.AggressiveInlining )]
		public static byte[] ReadBytesForce( this Stream stream, int count )
		{
			byte[] buffer = new byte[count];
			// The returned count is not needed here: a short read throws, so a returned buffer is
			// always full.
			stream.ReadBytesForce( buffer );
			return buffer;
		}

		[MethodImpl( MethodImplOptions.AggressiveInlining )]
		public static ArraySegment<byte> ReadSegmentForce( this Stream stream, int count )
		{
			byte[] buffer = new byte[count];
			int bytesRead = stream.ReadBytesForce( buffer );
			return new ArraySegment<byte>( buffer, 0, bytesRead );
		}

		[MethodImpl( MethodImplOptions.AggressiveInlining )]
		public static ArraySegment<byte> ReadSegmentOrEof( this Stream stream, int count )
		{
			byte[] buffer = new byte[count];
			int bytesRead = stream.ReadBytesOrEof( buffer );
			// The segment length shows how many bytes arrived before end of stream.
			return new ArraySegment<byte>( buffer, 0, bytesRead );
		}

		[MethodImpl( MethodImplOptions.AggressiveInlining )]
		public static ArraySegment<byte> ReadSegmentForce( this Stream stream, byte[] buffer, int offset = 0, int? count = null )
		{
			int bytesRead = stream.ReadBytesForce( buffer, offset, count );
			return new ArraySegment<byte>( buffer, offset, bytesRead );
		}

		[MethodImpl( MethodImplOptions.AggressiveInlining )]
		public static ArraySegment<byte> ReadSegmentOrEof( this Stream stream, byte[] buffer, int offset = 0, int? count = null )
		{
			int bytesRead = stream.ReadBytesOrEof( buffer, offset, count );
			return new ArraySegment<byte>( buffer, offset, bytesRead );
		}
		
		[MethodImpl( MethodImplOptions.AggressiveInlining )]
		public static long CopyStreamWithProgress( this Stream source, Stream destination, StreamTransferOptions? transferOptions = null, IEnumerable<Action<byte[], int>>? extraOpsOnData = null )
		{
			return source.CopyTo( destination, transferOptions, extraOpsOnData ).BytesRead;
		}

		[MethodImpl( MethodImplOptions.AggressiveInlining )]
		public static StreamTransferWithRawHashResults CopyStreamWithRawHash( this Stream source, Stream destination, Func<HashAlgorithm> makeHasher, StreamTransferOptions? transferOptions = null, IEnumerable<Action<byte[], int>>? extraOpsOnData = null )
		{
			return source.CopyStreamWithOptionalRawHash( destination, makeHasher, transferOptions, extraOpsOnData ).ToNonOptional();
		}

		[MethodImpl( MethodImplOptions.AggressiveInlining )]
		public static StreamTransferWithOptionalRawHashResults CopyStreamWithOptionalRawHash( this Stream source, Stream destination, Func<HashAlgorithm>? makeHasher, StreamTransferOptions? transferOptions = null, IEnumerable<Action<byte[], int>>? extraOpsOnData = null )
		{
			using HashAlgorithm? hasher = makeHasher?.Invoke();
			// The hashing step comes first in the list, so the hasher sees each chunk before any
			// extra operation runs; when makeHasher is null it does nothing.
			var opsOnData = new List<Action<byte[], int>> { ( bytes, len ) => hasher?.TransformBlock( bytes, 0, len, null, 0 ) };
			if( extraOpsOnData is not null )
				opsOnData.AddRange( extraOpsOnData );

			var result = source.CopyTo( destination, transferOptions, opsOnData );
			// Finishing with an empty final block makes Hash available; it is read on the next
			// line while the using declaration still keeps the hasher undisposed.
			hasher?.TransformFinalBlock( Array.Empty<byte>(), 0, 0 );
			return new StreamTransferWithOptionalRawHashResults( result.BytesRead, hasher?.Hash );
		}

		/// <summary>
		/// Reads from the stream's current position into buffer, starting at StartOffset, until
		/// StopTransferringAfterReadingThisManyBytes bytes (0: the rest of the buffer) are read or the
		/// stream ends. Fewer than MinBytesToRead throws EndOfStreamException. Returns the count read.
		/// </summary>
		public static int CopyTo( this Stream source, byte[] buffer, StreamTransferOptions transferOptions )
		{
			int offset = transferOptions.StartOffset;
			long limit = transferOptions.StopTransferringAfterReadingThisManyBytes;
			// A limit of 0 or less reads the rest of the buffer after offset; e.g. a 100-byte
			// buffer with offset 10 asks for up to 90 bytes.
			int count = limit > 0 ? (int)limit : buffer.Length - offset;
			int total = 0;
			while( total < count )
			{
				transferOptions.CancelToken?.ThrowIfCancellationRequested();
				// Read may return fewer bytes than asked, so the loop keeps reading until count is
				// met; a 0 marks end of stream.
				int read = source.Read( buffer, offset + total, count - total );
				if( read == 0 )
					break;
				total += read;
			}

			if( total < transferOptions.MinBytesToRead )
				throw new EndOfStreamException( $"Expected {transferOptions.MinBytesToRead} bytes but the stream ended after {total}." );
			return total;
		}

		/// <summary>
		/// Copies source to destination (which may be null when extraOpsOnData does the work) by
		/// chunks, handing each chunk to extraOpsOnData, following the options (Default when null).
		/// Only the byte count is set in the result.
		/// </summary>
		public static StreamTransferWithOptionalRawHashResults CopyTo( this Stream source, Stream? destination, StreamTransferOptions? transferOptions, IEnumerable<Action<byte[], int>>? extraOpsOnData )
		{
			transferOptions ??= StreamTransferOptions.Default;
			// Saved before any seek so the finally block can restore it even when the copy throws.
			long originalPosition = source.CanSeek ? source.Position : 0;
			try
			{
				if( source.CanSeek && !transferOptions.SkipSeekToBeginningBeforeStarting )
					source.Position = 0;

				long limit = transferOptions.StopTransferringAfterReadingThisManyBytes;
				// The expected count is what remains after the current position, capped by the
				// limit; e.g. length 1000 at position 200 with limit 300 gives 300. Non-seekable
				// sources leave it null, so progress has no percent and the length check is
				// skipped.
				long? total = source.CanSeek ? source.Length - source.Position : null;
				if( limit > 0 && total > limit )
					total = limit;

				// A BufferSize of 0 or less falls back to 81920 bytes per chunk.
				byte[] buffer = new byte[transferOptions.BufferSize > 0 ? transferOptions.BufferSize : 81920];
				long bytesRead = 0;
				var sinceSnapshot = new SimpleStopwatch();
				// A limit of 0 or less copies until Read returns 0.
				while( limit <= 0 || bytesRead < limit )
				{
					transferOptions.CancelToken?.ThrowIfCancellationRequested();
					// Each read is trimmed to what is left under the limit, so the limit is never
					// overshot.
					int read = source.Read( buffer, 0, limit > 0 ? (int)Math.Min( buffer.Length, limit - bytesRead ) : buffer.Length );
					if( read == 0 )
						break;

					bytesRead += read;
					// The check runs before the write, so the chunk that crosses the ceiling
					// reaches neither the destination nor the extra operations.
					if( transferOptions.FailIfReadMoreThanThisManyBytes > 0 && bytesRead > transferOptions.FailIfReadMoreThanThisManyBytes )
						throw new IOException( $"Read more than {transferOptions.FailIfReadMoreThanThisManyBytes} bytes." );

					destination?.Write( buffer, 0, read );
					if( extraOpsOnData is not null )
						foreach( var op in extraOpsOnData )
							op( buffer, read );

					// The stopwatch starts before the loop, so the first report waits a full
					// SnapshotFrequencyMs; a frequency of 0 or less reports after every chunk.
					if( transferOptions.SnapshotHandler is not null && sinceSnapshot.MsElapsed >= transferOptions.SnapshotFrequencyMs )
					{
						// Once more was read than the expected total, null is passed instead,
						// because SimplePercent rejects an amount above its total; that report
						// then carries no percent.
						transferOptions.SnapshotHandler( new SimplePercent( bytesRead, bytesRead > total ? null : total ) );
						sinceSnapshot.Reset();
					}
				}

				if( bytesRead < transferOptions.MinBytesToRead )
					throw new EndOfStreamException( $"Expected {transferOptions.MinBytesToRead} bytes but the stream ended after {bytesRead}." );
				// A seekable source whose length changed during the copy ends here with
				// IOException, unless SkipLengthCheck is set.
				if( !transferOptions.SkipLengthCheck && total is not null && bytesRead != total )
					throw new IOException( $"Read {bytesRead} bytes where the stream held {total}." );

				// The final report is 100% and is sent only after both checks have passed.
				transferOptions.SnapshotHandler?.Invoke( SimplePercent.OneHundred );
				return new StreamTransferWithOptionalRawHashResults( bytesRead, null );
			}
			finally
			{
				// Runs on success and on throw, returning the source to the position it had on
				// entry unless the options say to skip it.
				if( source.CanSeek && !transferOptions.SkipRevertToOriginalPositionAfterFinishing )
					source.Position = originalPosition;
			}
		}

		/// <summary>
		/// The same result, with the hash required to be set.
		/// </summary>
		public static StreamTransferWithRawHashResults ToNonOptional( this StreamTransferWithOptionalRawHashResults results )
			=> new( results.BytesRead, results.Hash ?? throw new InvalidOperationException( "The transfer has no hash." ) );
	}
}
