/*
 * Holds settings for SimpleHash operations, each settable only through init accessors. They are
 * flags to skip the length check, the seek to a stream's beginning and the restore of its original
 * position, plus a buffer size, a progress snapshot interval and handler, and an optional
 * cancellation token. Every setting defaults to false, zero or null.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Threading;
using GeneralShared;

namespace GeneralCryptoShared
{
    // a class to provide optional settings for the SimpleHash class.
    public class SimpleHashOptions
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly bool _skipLengthCheck = false;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly bool _skipSeekToBeginning = false;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly bool _skipRevertToOriginalPosition = false;


        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Action<SimplePercent>? _snapshotHandler;

        /// <summary>
        /// Being nullable, null here means no token was supplied at all, which is distinct from
        /// CancellationToken.None.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly CancellationToken? _cancelToken;

        /// <summary>
        /// Built with the parameterless constructor, so it carries every default. Because the
        /// properties are init-only, it cannot be changed through them after creation.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly SimpleHashOptions _default = new();
        private int _bufferSize = default;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static SimpleHashOptions()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)] public SimpleHashOptions() { }
        private int _snapshotFrequencyMs = default;

        public static SimpleHashOptions Default
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _default;
        }

        public bool SkipLengthCheck
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _skipLengthCheck;
            [MethodImpl(MethodImplOptions.NoInlining)] init => _skipLengthCheck = value;
        }

        public bool SkipSeekToBeginningBeforeStarting
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _skipSeekToBeginning;
            [MethodImpl(MethodImplOptions.NoInlining)] init => _skipSeekToBeginning = value;
        }

        public bool SkipRevertToOriginalPositionAfterFinishing
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _skipRevertToOriginalPosition;
            [MethodImpl(MethodImplOptions.NoInlining)] init => _skipRevertToOriginalPosition = value;
        }

        /// <summary>
        /// Starts at 0 and is not range-checked here, so zero or negative values are stored as
        /// given.
        /// </summary>
        public int BufferSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _bufferSize;
            [MethodImpl(MethodImplOptions.NoInlining)] init => _bufferSize = value;
        }

        /// <summary>
        /// An interval in milliseconds, starting at 0 like BufferSize and not validated here.
        /// </summary>
        public int SnapshotFrequencyMs
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _snapshotFrequencyMs;
            [MethodImpl(MethodImplOptions.NoInlining)] init => _snapshotFrequencyMs = value;
        }
        

        /// <summary>
        /// Receives SimplePercent values and is null by default.
        /// </summary>
        public Action<SimplePercent>? SnapshotHandler
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _snapshotHandler;
            [MethodImpl(MethodImplOptions.NoInlining)] init => _snapshotHandler = value;
        }
        

        public CancellationToken? CancelToken
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _cancelToken;
            [MethodImpl(MethodImplOptions.NoInlining)] init => _cancelToken = value;
        }
    }
}
