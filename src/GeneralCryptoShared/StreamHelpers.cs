using GeneralShared;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;

namespace GeneralCryptoShared
{
    /// <summary>
    ///     provides some helper methods that are useful when hashing
    ///     streams and files in conjunction with copying
    /// </summary>
    [SuppressMessage("ReSharper", "UnusedMember.Global")]
    [SuppressMessage("ReSharper", "PossibleNullReferenceException")]
    [SuppressMessage("ReSharper", "IdentifierTypo")]
    public static class StreamHelpers
    {
        /// <summary>
        ///     this method makes it easy to copy from one *seekable* stream to another one, while simultaneously hashing, in oneshot,
        ///     and returning the results.
        /// </summary>
        /// <param name="source">
        ///     the stream providing the source data - must be *seekable* or *resetable* for best 'expected'
        ///     experience
        /// </param>
        /// <param name="destination">
        ///     the destination stream where written data *will be* written with each iteration (optional if
        ///     extraOpsOnData provides an equivalent substitute)
        /// </param>
        /// <param name="hashAlg">the <see cref="SimpleHashAlgorithm" /> type that <see cref="SimpleHash" /> should use.</param>
        /// <param name="transferOptions">optional <see cref="StreamTransferOptions" /> parameter</param>
        /// <param name="extraOpsOnData">
        ///     optional parameter for providing more computations that will be "performed" during each
        ///     loop of processing, just like the [hashing] operation is being done. Along with this, the number of bytes that
        ///     were read from the source stream on each loop is provided, just like the data that was read, which will be
        ///     written to the destination stream.
        /// </param>
        /// <returns><see cref="StreamTransferWithSimpleHashResults" /></returns>
        /// <remarks>
        ///     performs the requested operations against the stream, as quickly as possible.  It *DOES NOT* put any
        ///     artificial delays between reads/writes, or anything like that.  It will run as fast as the OS can go.
        /// </remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static StreamTransferWithSimpleHashResults CopyStreamWithHash(this Stream source,
            Stream destination, SimpleHashAlgorithm hashAlg,
            StreamTransferOptions? transferOptions = null,
            IEnumerable<Action<byte[], int>>? extraOpsOnData = null)
        {
            // Each extra action gets the buffer and the count of bytes read on that loop. The
            // buffer may be longer than the count, since the last read is often short, so actions
            // should read only the first count bytes.
            var result = source.CopyStreamWithOptionalHash(destination, hashAlg, transferOptions, extraOpsOnData);
            return new StreamTransferWithSimpleHashResults(result.BytesRead, result.Hash!);
        }

        /// <summary>
        ///     this method WORKS LIKE CopyStreamWithHash, except that if hashAlg is null, then the
        ///     resulting hash will be NULL.  This might be useful, maybe, for copying streams.
        /// </summary>
        /// <param name="source">
        ///     the stream providing the source data - must be *seekable* or *resetable* for best 'expected'
        ///     experience
        /// </param>
        /// <param name="destination">
        ///     the destination stream where written data *will be* written with each iteration (optional if
        ///     extraOpsOnData provides an equivalent substitute)
        /// </param>
        /// <param name="hashAlg">the <see cref="SimpleHashAlgorithm" /> type that <see cref="SimpleHash" /> should use.</param>
        /// <param name="transferOptions">optional <see cref="StreamTransferOptions" /> parameter</param>
        /// <param name="extraOpsOnData">
        ///     optional parameter for providing more computations that will be "performed" during each
        ///     loop of processing, just like the [hashing] operation is being done. Along with this, the number of bytes that
        ///     were read from the source stream on each loop is provided, just like the data that was read, which will be
        ///     written to the destination stream.
        /// </param>
        /// <returns><see cref="StreamTransferWithOptionalHashResults" /></returns>
        /// <remarks>
        ///     performs the requested operations against the stream, as quickly as possible.  It *DOES NOT* put any
        ///     artificial delays between reads/writes, or anything like that.  It will run as fast as the OS can go.
        /// </remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static StreamTransferWithOptionalHashResults CopyStreamWithOptionalHash(this Stream source,
            Stream destination, SimpleHashAlgorithm? hashAlg,
            StreamTransferOptions? transferOptions = null,
            IEnumerable<Action<byte[], int>>? extraOpsOnData = null)
        {
            // Same parameters as CopyStreamWithHash except that hashAlg may be null. Changes to
            // transfer behaviour in one should be mirrored in the other, so that the "works like"
            // promise in its summary stays true.
            var result = source.CopyStreamWithOptionalRawHash(destination, hashAlg is null ? null : hashAlg.CreateHasher, transferOptions, extraOpsOnData);
            return new StreamTransferWithOptionalHashResults(result.BytesRead, result.Hash is null ? null : SimpleHash.FromHashBytes(result.Hash, hashAlg));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static StreamHelpers()
        {
        }
    }
}
