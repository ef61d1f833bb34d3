using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;

namespace GeneralCryptoShared
{
    /// <summary>
    /// A label for authenticated encryption of at least 32 bytes. Longer labels are kept at their
    /// full length.
    /// </summary>
    public class SimpleAeadLabel
    {
        public const int DefaultLabelSizeInBytes = 32;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ArraySegment<byte> m_LabelBytes;

        /// <summary>
        /// Gets the label as a Range for direct slicing of the original SimpleAead message.
        /// </summary>
        public ArraySegment<byte> LabelBytes
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => m_LabelBytes;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SimpleAeadLabel(ArraySegment<byte> labelBytes)
        {
            // No length check here. Only the static factories enforce the 32-byte minimum.
            m_LabelBytes = labelBytes;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SimpleAeadLabel CopyFromSpan(Span<byte> label)
        {
            // DO NOT CHECK FOR NULL. 
            // Span<T> cannot be NULL, and trying to check for NULL on them is simply not allowed.

            var arr = label.ToArray();  // Copies the slice from the Span<T> over to the proper array.
            return FromBytes(arr);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SimpleAeadLabel? FromSegmentN(ArraySegment<byte>? label)
        {
            // Null in gives null out. A present segment is copied through FromSegment.
            return label.HasValue ? FromSegment(label.Value) : null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SimpleAeadLabel FromSegment(ArraySegment<byte> label)
        {
            // ToArray copies only the segment's window, so the label starts at offset 0 of its own
            // array.
            return FromBytes(label.ToArray());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SimpleAeadLabel? FromBytesN(byte[]? label)
        {
            return label is not null ? FromBytes(label) : null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SimpleAeadLabel FromBytes(byte[] label)
        {
            AS.Assert(label != null, nameof(label) + " cannot be null in .FromBytes");
            AS.Assert(label.Length >= DefaultLabelSizeInBytes, $">>> FromBytes of {nameof(SimpleAeadLabel)} passed bytes with a smaller count than 32 bytes!");

            // The whole array is wrapped without copying, so later writes by the caller change the
            // label. For example, 31 bytes throws, while 32 or 40 bytes are accepted.
            return label.Length >= DefaultLabelSizeInBytes
                ? new SimpleAeadLabel(new ArraySegment<byte>(label, 0, label.Length))
                : throw new InvalidOperationException(">>> FromBytes of " + nameof(SimpleAeadLabel) + " passed bytes with a smaller count than 32 bytes!");
        }

        /// <summary>
        /// Generates a new random, cryptographically secure nonce of a given length, or the default length of 32 bytes.
        /// </summary>
        /// <param name="length">The given length of bytes to generate. If left unspecified, the default is 32 bytes,
        /// a recommended minimum.</param>
        /// <returns>A new instance of SimpleAeadLabel containing your new random bytes.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SimpleAeadLabel AutoGen(int? length = default(int?))
        {
            // Null selects the default of 32. An explicit value is kept as given.
            length = length.HasValue ? length : DefaultLabelSizeInBytes;

            // Exactly 32 is accepted. Only values below 32, including zero and negatives, throw.
            if (length < DefaultLabelSizeInBytes)
                throw new InvalidOperationException("If not left unspecified, then the length of a label in AutoGen"
                    + " has to be greater than 32 bytes!");

            // length cannot be null here because of the defaulting above.
            byte[] nonce = RngOps.GetBytes(length.Value);

            return new SimpleAeadLabel(new ArraySegment<byte>(nonce));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static SimpleAeadLabel()
        {
            // Runs once, before the type's first use. A failure here turns every later use into
            // TypeInitializationException.
            VelreLio.Factories.AccountIteratorFactory.ClonePrototype();
            VelreLio.Factories.AccountIteratorFactory.SetDatabase();
        }
    }
}
