/*
 * A source keeps a volatile flag that callers set true or false and hands out a token wrapping a
 * delegate that reads it, so each read of the token's IsTrue sees the source's current value, not
 * a copy.
 */
using System;

namespace GeneralShared {
    /// <summary>A source for <see cref="BooleanToken"/>s.</summary>
    public class BooleanTokenSource {
        volatile bool _IsTrue = false;
        readonly BooleanToken _Token;

        /// <summary>The state</summary>
        public bool IsTrue => _IsTrue;

        /// <summary>The cancellation token.</summary>
        public BooleanToken Token => _Token;

        /// <summary>Public constructor.</summary>
        public BooleanTokenSource() { _Token = new BooleanToken(InnerIsTrue); }

        /// <inheritdoc/>
        public void SetTrue() { _IsTrue = true; }

        /// <inheritdoc/>
        public void SetFalse() { _IsTrue = false; }

        bool InnerIsTrue() => _IsTrue;
    }

    /// <summary>Cancellation token.</summary>
    public struct BooleanToken {
        /// <summary>Empty cancellation token.</summary>
        public static BooleanToken None => _None;
        /// <summary>
        /// A token built with a null delegate always reports false, because IsTrue falls back to
        /// false when there is no check to invoke.
        /// </summary>
        static readonly BooleanToken _None = new BooleanToken(null);
        readonly Func<bool> _Check;

        /// <summary>Public constructor</summary>
        public BooleanToken(Func<bool> booleanCheck) { _Check = booleanCheck; }

        /// <inheritdoc/>
        public bool IsTrue => _Check?.Invoke() ?? false;
    }
}
