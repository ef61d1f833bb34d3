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
		/// Differs from ReadBytesOrEof only in ForceExactReadCount. The return value is the count
		/// CopyTo reports.
		/// </summary>
		[MethodImpl( MethodImplOptions.AggressiveInlining )]
		public static int ReadBytesForce( this Stream stream, byte[] buffer, int offset = 0, int? count = null )
		{
			var transferOptions = new StreamTransferOptions { CancellationToken = CancellationToken.None, ForceExactReadCount = true, StartOffset = offset, MaxByteCountToRead = count };
			return stream.CopyTo( buffer, transferOptions );
		}

		[MethodImpl( MethodImplOptions.AggressiveInlining )]
		public static int ReadBytesOrEof( this Stream stream, byte[] buffer, int offset = 0, int? count = null )
		{
			var transferOptions = new StreamTransferOptions { CancellationToken = CancellationToken.None, ForceExactReadCount = false, StartOffset = offset, MaxByteCountToRead = count };
			return stream.CopyTo( buffer, transferOptions );
		}

		/// <summary>
		/// Returns the whole array even if fewer bytes were read; ReadSegmentForce trims to the
		/// reported count instead.
		/// </summary>
		[MethodImpl( MethodImplOptions.AggressiveInlining )]
		public static byte[] ReadBytesForce( this Stream stream, int count )
		{
			byte[] array = new byte[count];
			stream.ReadBytesForce( array );
			return array;
		}

		[MethodImpl( MethodImplOptions.AggressiveInlining )]
		public static ArraySegment<byte> ReadSegmentForce( this Stream stream, int count )
		{
			byte[] array = new byte[count];
			int num = stream.ReadBytesForce( array );
			return new ArraySegment<byte>( array, 0, num );
		}

		[MethodImpl( MethodImplOptions.AggressiveInlining )]
		public static ArraySegment<byte> ReadSegmentOrEof( this Stream stream, int count )
		{
			byte[] array = new byte[count];
			int num = stream.ReadBytesOrEof( array );
			return new ArraySegment<byte>( array, 0, num );
		}

		[MethodImpl( MethodImplOptions.AggressiveInlining )]
		public static ArraySegment<byte> ReadSegmentForce( this Stream stream, byte[] buffer, int offset = 0, int? count = null )
		{
			int num = stream.ReadBytesForce( buffer, offset, count );
			return new ArraySegment<byte>( buffer, 0, num );
		}

		[MethodImpl( MethodImplOptions.AggressiveInlining )]
		public static ArraySegment<byte> ReadSegmentOrEof( this Stream stream, byte[] buffer, int offset = 0, int? count = null )
		{
			int num = stream.ReadBytesOrEof( buffer, offset, count );
			return new ArraySegment<byte>( buffer, 0, num );
		}
		
		/// <summary>
		/// Returns only the byte count. Other work on each chunk goes through extraOpsOnData, which
		/// receives the buffer and its valid length.
		/// </summary>
		[MethodImpl( MethodImplOptions.AggressiveInlining )]
		public static long CopyStreamWithProgress( this Stream source, Stream destination, StreamTransferOptions? transferOptions = null, IEnumerable<Action<byte[], int>>? extraOpsOnData = null )
		{
			return source.CopyTo( destination, transferOptions, extraOpsOnData ).BytesRead;
		}

		/// <summary>
		/// makeHasher is non-nullable here; ToNonOptional turns the optional result into one whose
		/// Hash is expected to be set.
		/// </summary>
		[MethodImpl( MethodImplOptions.AggressiveInlining )]
		public static StreamTransferWithRawHashResults CopyStreamWithRawHash( this Stream source, Stream destination, Func<HashAlgorithm> makeHasher, StreamTransferOptions? transferOptions = null, IEnumerable<Action<byte[], int>>? extraOpsOnData = null )
		{
			return source.CopyStreamWithOptionalRawHash( destination, makeHasher, transferOptions, extraOpsOnData ).ToNonOptional();
		}

		[MethodImpl( MethodImplOptions.AggressiveInlining )]
		public static StreamTransferWithOptionalRawHashResults CopyStreamWithOptionalRawHash( this Stream source, Stream destination, Func<HashAlgorithm>? makeHasher, StreamTransferOptions? transferOptions = null, IEnumerable<Action<byte[], int>>? extraOpsOnData = null )
		{
			// Without a factory, hasher stays null, the hashing step does nothing and the returned
			// Hash is null.
			HashAlgorithm? hasher = makeHasher?.Invoke();
			// The hashing step is added first, so it sees each chunk before any caller-supplied
			// operation.
			var opsOnData = new List<Action<byte[], int>> { ( bytes, len ) => hasher?.TransformBlock( bytes, 0, len, null, 0 ) };
			if( extraOpsOnData is not null )
				opsOnData.AddRange( extraOpsOnData );

			var result = source.CopyTo( destination, transferOptions, opsOnData );
			// Finalizing with an empty block is required before Hash can be read; HashAlgorithm
			// throws if Hash is read earlier.
			hasher?.TransformFinalBlock( Array.Empty<byte>(), 0, 0 );
			return new StreamTransferWithOptionalRawHashResults( result.BytesRead, hasher?.Hash );
		}
	}
}
