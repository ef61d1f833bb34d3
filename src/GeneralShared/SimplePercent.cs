using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace GeneralShared
{
	/// <summary>
	/// Simple read-only structure representing a percentage and amount handled.
	/// </summary>
	public struct SimplePercent
	{
		public static SimplePercent Zero
		{
			[MethodImpl( MethodImplOptions.AggressiveInlining )]
			get
            {
                return s_Zero;
			}
		}

		public static SimplePercent OneHundred
		{
			[MethodImpl( MethodImplOptions.AggressiveInlining )]
			get
			{
				return s_OneHundred;
			}
		}

		public static SimplePercent Unknown
		{
			[MethodImpl( MethodImplOptions.AggressiveInlining )]
			get
			{
				return s_Unknown;
			}
		}

		/// <summary>
		/// Percent is truncated, not rounded: 2 of 3 gives 66 and 999 of 1000 gives 99, so 100
		/// appears only when everything is handled or the total is 0. When total is null the range
		/// check is skipped, so any amountHandled, negative included, is accepted.
		/// </summary>
		[MethodImpl( MethodImplOptions.AggressiveInlining )]
		public SimplePercent( long amountHandled, long? total, bool limit99 = false )
		{
			// Enforce that calculate percent always makes sense, otherwise we do not allow instantiation with weird data.
			// In the case where total is null (unknown), we allow percent to be null.
			if( total is not null )
			{
				// Note if the total is zero, nothing is left to handle which effectively means 100% percent.
				// On the other hand, setting the instance to < 0 or more amount handled than total does not make sense.
				if( amountHandled < 0 || total < amountHandled )
					throw new ArgumentOutOfRangeException( nameof( amountHandled ), "Amount handled must be within the total." );
			}

			AmountHandled = amountHandled;
			Total = total;

			Percent = total is null
				? null
				: total == 0
					? 100
					: (int)( 100d * amountHandled / total.Value );

			if( limit99 )
			{
				// NOTE: In the limit 99 scenario we never report completion, not even for 0/0.
				if( Percent == 100 )
					Percent = 99;
			}
		}

		[MethodImpl( MethodImplOptions.AggressiveInlining )]
		public static SimplePercent Limit99( long amountHandled, long? total )
			=> new( amountHandled, total, limit99: true );

		/// <summary>
		/// Percent-only instances carry no total and zero amount handled, so Zero and OneHundred
		/// report Total as null.
		/// </summary>
		[MethodImpl( MethodImplOptions.AggressiveInlining )]
		private SimplePercent( int percent )
		{
			AmountHandled = 0;
			Total = default;
			Percent = percent;
		}

		/// <summary>
		/// Creates an instance where only the amount handled is known, total and percent stay unknown.
		/// </summary>
		[MethodImpl( MethodImplOptions.AggressiveInlining )]
		public static SimplePercent OnlyAmountHandled( long amountHandled )
			=> new( amountHandled, total: default );

		/// <summary>
		/// Usefull as a built-in static constructor when you just want 0 or 100.
		/// </summary>
		[MethodImpl( MethodImplOptions.AggressiveInlining )]
		public static SimplePercent FromPercent( int percent )
			=> new( percent );

		[DebuggerBrowsable( DebuggerBrowsableState.Never )]
		private static readonly SimplePercent s_Zero = FromPercent( 0 );
		[DebuggerBrowsable( DebuggerBrowsableState.Never )]
		private static readonly SimplePercent s_OneHundred = FromPercent( 100 );
		[DebuggerBrowsable( DebuggerBrowsableState.Never )]
		private static readonly SimplePercent s_Unknown = new( amountHandled: 0, total: null );

		public long AmountHandled { get; }
		public long? Total { get; }
		public int? Percent { get; }
		/// <summary>
		/// Unknown and default instances have a null Percent, which reads here as 0.
		/// </summary>
		public int PercentOrZero => Percent ?? 0;
	}
}
