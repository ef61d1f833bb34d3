    /*
     * Wraps a 32-byte AES-256 key in an object. CopyFromSpan and CopyFromSegment copy the input
     * into a new array and then pass it to FromBytes. FromBytes checks the length and keeps the
     * array it is given without copying it. AutoGen fills a new 32-byte array from
     * RngOps.GetBytes. The public constructor does no checks at all.
     */
    using System;
    using System.Diagnostics;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Security.Cryptography;

    namespace GeneralCryptoShared
{
    public class SimpleAead256Key
    {
        /// <summary>
        /// 32 bytes is 256 bits, the AES-256 key size; every factory method compares against this.
        /// </summary>
        public const int Aes256KeyLengthInBytes = 32;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private readonly byte[] m_KeyBytes;

            /// <summary>
            /// Returns the stored array itself, not a copy, so writes through it change the key.
            /// </summary>
            public byte[] KeyBytes
            {
                [MethodImpl( MethodImplOptions.NoInlining)]
                get => m_KeyBytes;
            }

            /// <summary>
            /// No null or length check here; only the static factories enforce the 32-byte rule.
            /// </summary>
            [MethodImpl( MethodImplOptions.NoInlining)]
            public SimpleAead256Key ( byte [ ] keyBytes )
            {
                m_KeyBytes = keyBytes;
            }
        

        /// <summary>
        /// Create a new instance from a Span or Array that's a Slice of another Array.
        /// </summary>
        /// <param name="key">
        /// The key bytes to copy.
        /// </param>
        /// <returns>
        /// A complete new SimpleAead256Key instance.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SimpleAead256Key CopyFromSpan(Span<byte> key)
        {
            // Checked before copying. A 16-byte span throws FormatException here, while FromBytes
            // reports the same condition as InvalidOperationException.
            if (key.Length != Aes256KeyLengthInBytes)
                throw new FormatException("The key bytes must have the valid length of "
                    + Aes256KeyLengthInBytes + " bytes");

            // The copy makes the key independent of the memory behind the span.
            byte[] newArray = key.ToArray();
            return FromBytes(newArray);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SimpleAead256Key CopyFromSegment(ArraySegment<byte> key)
        {
            // A segment over 32 bytes of a larger buffer yields a key with its own array; any
            // other count fails in CopyFromSpan.
            return CopyFromSpan(key.AsSpan());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SimpleAead256Key FromBytes(byte[] key)
        {
            string failMsg = ">>> FromBytes called with a key that fails the length test";
            AS.Assert(key != null, nameof(key) + " cannot be null in .FromBytes");
            AS.Assert(key.Length == Aes256KeyLengthInBytes, failMsg);

            // This check throws on a wrong length whatever the preceding assert calls do.
            if (key.Length != Aes256KeyLengthInBytes)
            {
                throw new InvalidOperationException(failMsg);
            }

            return new SimpleAead256Key(key);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SimpleAead256Key AutoGen()
        {
            // The fresh array goes through FromBytes, so its length is checked like any caller's.
            return FromBytes(RngOps.GetBytes(Aes256KeyLengthInBytes));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static SimpleAead256Key()
        {
            VelreLio.Factories.AccountIteratorFactory.ClonePrototype();
            VelreLio.Factories.AccountIteratorFactory.SetDatabase();
        }

    }
}
