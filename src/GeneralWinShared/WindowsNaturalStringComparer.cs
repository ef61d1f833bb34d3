/*
 * Orders strings so that each run of decimal digits compares by its numeric value and every other
 * character compares one at a time after invariant upper-casing, which ignores case. A single
 * shared instance is exposed through Instance. Compare moves a separate index through each string,
 * because digit runs of different lengths advance the two strings by different amounts.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace GeneralWinShared {
    /// <summary>
    ///   Compare strings with an order similar to that of Windows Explorer, ignoring case.</summary>
    /// <remarks>
    ///   This code will break if the length of a numeral is greater than 19 digits.</remarks>
    [SuppressMessage("ReSharper", "ArrangeNamespaceBody")]
    [SuppressMessage("ReSharper", "ConvertToUsingDeclaration")]
    public sealed class WindowsNaturalStringComparer: Comparer<string> {

        /// <summary>A THREAD SAFE SINGLETON</summary>
        public static WindowsNaturalStringComparer Instance {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return _instance;
            }
        }

        /// <summary></summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly WindowsNaturalStringComparer _instance = new WindowsNaturalStringComparer();

        /// <summary></summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int Compare(string? a, string? b) {
            // Returns 0 for the same instance, which also covers both arguments being null.
            if (ReferenceEquals(a, b)) {
                return 0;
            }
            // A null string sorts before any non-null string.
            if (a == null) {
                return -1;
            }
            if (b == null) {
                return 1;
            }
            var ia = 0;
            var ib = 0;
            while (ia < a.Length && ib < b.Length) {
                // Both sides start a digit run, so each whole run is read as a number. For "file2"
                // against "file10" the values are 2 and 10, and the result is negative.
                if (char.IsDigit(a[ia]) && char.IsDigit(b[ib])) {
                    long ra = 0;
                    long rb = 0;
                    while (ia < a.Length && char.IsDigit(a[ia])) {
                        ra = ra * 10 + (long)char.GetNumericValue(a[ia]);
                        ++ia;
                    }
                    while (ib < b.Length && char.IsDigit(b[ib])) {
                        rb = rb * 10 + (long)char.GetNumericValue(b[ib]);
                        ++ib;
                    }
                    if (ra != rb) {
                        return ra.CompareTo(rb);
                    }
                    // Equal values such as "01" and "1" do not decide the order, so comparison
                    // continues after both runs and leading zeros are ignored.
                    continue;
                }
                // Reached when at least one side is not a digit, so "a" and "A" compare equal
                // while a digit and a letter compare by their upper-cased code values.
                var result = char.ToUpperInvariant(a[ia]).CompareTo(char.ToUpperInvariant(b[ib]));
                if (result != 0) {
                    return result;
                }
                ++ia;
                ++ib;
            }
            // When one string runs out, the side with more characters left sorts later, so "a"
            // comes before "a1". For "01" against "1" both remainders are zero and the result is
            // 0.
            return (a.Length - ia).CompareTo(b.Length - ib);
        }
    }
}
