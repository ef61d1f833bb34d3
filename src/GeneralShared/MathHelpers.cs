/*
 * Clamping extension methods for int, long and their nullable forms, plus rounding to tens and a
 * division argument check. Every clamp tests max first and then min, so with bounds 0 and 10, a
 * value of 15 gives 10, -3 gives 0, and 7 is returned unchanged.
 */
using System;
using System.Runtime.CompilerServices;

namespace GeneralShared
{
    public static class MathHelpers
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int BringInt32InBound(this int value, int min, int max)
        {
            // Max is tested first, so when min exceeds max the result depends on the value: with
            // min 10 and max 5, 7 gives 5 but 3 gives 10.
            if (value.CompareTo(max) >= 0)
            {
                return max;
            }
            else
            {
                return value.CompareTo(min) <= 0 ? min : value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static long BringInt64InBound(this long value, long min, long max)
        {
            if (value.CompareTo(max) >= 0)
            {
                return max;
            }
            else
            {
                return value.CompareTo(min) <= 0 ? min : value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int BringInt64InBound32(this long value, int min, int max)
        {
            if (value.CompareTo(max) >= 0)
            {
                return max;
            }
            else
            {
                // Reaching the cast means the value lies strictly between two int bounds, so it
                // converts without changing.
                return value.CompareTo(min) <= 0 ? min : (int) value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int? BringInt32NInBound(this int? value, int min, int max)
        {
            // GetValueOrDefault treats null as 0 for both comparisons. With bounds 0 and 10, null
            // returns 0, the min. With bounds -5 and 5, null passes both tests and comes back as
            // null.
            if (value.GetValueOrDefault().CompareTo(max) >= 0)
            {
                return max;
            }
            else
            {
                return value.GetValueOrDefault().CompareTo(min) <= 0 ? min : value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static long? BringInt64NInBound(this long? value, long min, long max)
        {
            if (value.GetValueOrDefault().CompareTo(max) >= 0)
            {
                return max;
            }
            else
            {
                // As with the int form, null comes back as null only when 0 lies strictly between
                // min and max; otherwise it becomes a bound.
                return value.GetValueOrDefault().CompareTo(min) <= 0 ? min : value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int? BringInt64NInBound32(this long? value, int min, int max)
        {
            if (value.GetValueOrDefault().CompareTo(max) >= 0)
            {
                return max;
            }
            else
            {
                // The value is within int range here, so the nullable cast keeps both the number
                // and a null unchanged.
                return value.GetValueOrDefault().CompareTo(min) <= 0 ? min : (int?) value;
            }
        }

        /// <summary>
        /// Rounds to the nearest multiple of 10, e.g. 44 gives 40 and 45 gives 50.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double RoundTo10(this double value)
        {
            // Scales down, rounds the midpoint away from zero, then scales back. For example, -45
            // gives -4.5, then -5, then -50.
            return Math.Round(value / 10, MidpointRounding.AwayFromZero) * 10;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void CheckDivision(long divisor, long dividend)
        {
            // The divisor is tested first, so a zero divisor with a negative dividend throws
            // DivideByZeroException.
            if (divisor == 0L)
            {
                throw new DivideByZeroException();
            }
            else if (dividend < 0L)
            {
                throw new ArgumentOutOfRangeException(nameof(dividend));
            }
        }
    }
}
