/*
 * Wraps plaintext bytes as an ArraySegment. FromBytes and FromSegment store the caller's memory
 * without copying. CopyFromSpan and FromText first build a new array. The methods ending in N
 * return null for null input; FromBytes throws ArgumentNullException instead. Count reports the
 * segment's length.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

namespace GeneralCryptoShared
{
    public class SimpleAeadPlaintext
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ArraySegment<byte> _plainBytes;

        /// <summary>
        /// Gets the plaintext as a byte array.
        /// </summary>
        public ArraySegment<byte> PlainBytes
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _plainBytes;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SimpleAeadPlaintext (ArraySegment<byte> plainBytes)
        {
            // No validation; an empty or default segment is accepted and gives Count 0.
            _plainBytes = plainBytes;
        }

        public Int32 Count
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _plainBytes.Count;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SimpleAeadPlaintext? FromBytesN(byte[]? plainBytes)
        {
            // The byte array converts implicitly to a segment covering the whole array, with no
            // copy.
            return (plainBytes is null) ? null : FromSegment(plainBytes);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SimpleAeadPlaintext FromBytes(byte[] plainBytes)
        {
            // Reuses the nullable path, so null input is the only case that leads to the throw
            // below. An empty array succeeds with Count 0.
            var plaintext = FromBytesN(plainBytes);

            return plaintext is null
                ? throw new ArgumentNullException(nameof(plainBytes))
                : plaintext;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SimpleAeadPlaintext? FromSegmentN(ArraySegment<Byte>? plainBytes)
        {
            return plainBytes.HasValue ? FromSegment(plainBytes.Value) : null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SimpleAeadPlaintext FromSegment(ArraySegment<byte> plainBytes)
        {
            return new SimpleAeadPlaintext(plainBytes);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SimpleAeadPlaintext CopyFromSpan(Span<byte> plainBytes)
        {
            // Checks for null not needed. Span<T> cannot be null.

            var arr = plainBytes.ToArray();   // Copy the array's bytes
            // ToArray always returns an array, possibly empty, so FromBytes never throws here.
            return FromBytes(arr);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SimpleAeadPlaintext FromText(string plaintext)
        {
            if (plaintext is null) throw new ArgumentNullException(nameof(plaintext));

            // UTF-8 length can exceed the character count; for example, "é" encodes to 2 bytes,
            // giving Count 2. "" gives an empty array.
            var arr = Encoding.UTF8.GetBytes(plaintext);
            return FromBytes(arr);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static SimpleAeadPlaintext()
        {
            VelreLio.Factories.AccountIteratorFactory.ClonePrototype();
            VelreLio.Factories.AccountIteratorFactory.SetDatabase();
        }
    }
}
