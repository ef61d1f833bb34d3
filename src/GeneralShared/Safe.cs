/*
 * Wraps formatting and delegate calls so that exceptions become return values instead of
 * propagating. Format returns a diagnostic string when formatting fails, and the Try helpers
 * return null, the caught exception or a fallback. Format and FormatInv both end in the provider
 * overload, using the current or the invariant culture.
 */
using System;
using System.Globalization;
using System.Text;

namespace GeneralShared {
    /// <summary>
    /// Various safe (i.e. do not throw exceptions) operations that should not fail.
    /// </summary>
    public static class Safe {
        /// <summary>
        /// The second argument makes decoding throw on invalid bytes instead of substituting
        /// replacement characters, and false as the first omits the byte order mark.
        /// </summary>
        static readonly UTF8Encoding _Utf8NoBom = new UTF8Encoding(false, true);

        /// <summary>
        /// Get <see cref="UTF8Encoding"/> without BOM.
        /// </summary>
        public static UTF8Encoding UTF8 => _Utf8NoBom;

        /// <inheritdoc/>
        public static string Format(string format, params object[] args)
            => Format(CultureInfo.CurrentCulture, format, args);

        /// <inheritdoc/>
        public static string FormatInv(string format, params object[] args)
            => Format(CultureInfo.InvariantCulture, format, args);

        /// <inheritdoc/>
        public static string Format(IFormatProvider provider, string format, params object[] args) {
            if (format == null) { return ""; }
            // With no arguments the format is returned unparsed, so "{0}" comes back as "{0}"
            // rather than failing.
            if ((args?.Length ?? 0) == 0) { return format; }
            try {
                return string.Format(provider, format, args);
            }
            catch (Exception ex) {
                // A malformed format or a throwing ToString ends up here, and the recursive call
                // uses a fixed format holding the original format, the joined arguments and the
                // exception text.
                return Format("\"{0}\", [{1}], Exception: {2}", format, args.Join(", ", NullAsText), ex);
            }
        }

        /// <summary>
        /// For string, default is null, so only a null value becomes the text "null".
        /// </summary>
        static string NullAsText(string value) => value == default ? "null" : value;

        /// <inheritdoc/>
        public static Exception TryRunOrReturnError(Action action) {
            try {
                action();
                return null;
            }
            catch (Exception ex) {
                // The exception is handed back rather than rethrown, and a null result means the
                // action completed.
                return ex;
            }
        }

        /// <inheritdoc/>
        public static void Try(Action action) {
            try { action(); }
#pragma warning disable CA1031 // Do not catch general exception types
            catch (Exception) { }
#pragma warning restore CA1031
        }

        /// <inheritdoc/>
        public static T? TryFunc<T>(Func<T> op) where T : class {
            try { return op(); }
#pragma warning disable CA1031 // Do not catch general exception types
            catch (Exception) { return null; }
#pragma warning restore CA1031
        }

        /// <inheritdoc/>
        public static T? TryFuncValue<T>(Func<T> op) where T : struct {
            try { return op(); }
#pragma warning disable CA1031 // Do not catch general exception types
            catch (Exception) { return null; }
#pragma warning restore CA1031
        }

        /// <inheritdoc/>
        public static T TryOrFallbackFunc<T>(Func<T> op, Func<T> fallback) {
            // The fallback runs only after op throws, and anything the fallback itself throws is
            // not caught.
            try { return op(); }
#pragma warning disable CA1031 // Do not catch general exception types
            catch (Exception) { return fallback(); }
#pragma warning restore CA1031
        }

        /// <inheritdoc/>
        public static T TryOrFallback<T>(Func<T> op, T fallback) {
            try { return op(); }
#pragma warning disable CA1031 // Do not catch general exception types
            catch (Exception) { return fallback; }
#pragma warning restore CA1031
        }
    }
}
