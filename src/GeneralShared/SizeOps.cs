using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace GeneralShared
{
    /// <summary>
    /// Formats a byte count into a friendly size with two decimal digits. The next unit is used slightly before
    /// the size reaches it (e.g. 800 KiB is already shown in MiB), sizes up to 1000 bytes are shown as plain bytes.
    /// </summary>
    public class SizeOps
    {
        /// <summary>
        /// When null, number formatting falls back to the current culture.
        /// </summary>
        public CultureInfo? Culture => m_Culture;
        public static SizeOps Default
        {
            [MethodImpl( MethodImplOptions.AggressiveInlining )]
            get => s_Default;
        }

        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public SizeOps( CultureInfo? culture = default )
            => m_Culture = culture;

        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public string ToFriendlyFileSize( long fileSizeBytes )
        {
            // First match wins, so thresholds must stay in decreasing order. For example, 819,201
            // bytes passes 800 KiB and shows as 0.78 MiB.
            for( int i = 0; i < s_Thresholds.Length; i++ )
            {
                // Don't use '>=' because it won't work with simple 1000 being just bytes.
                if( fileSizeBytes > s_Thresholds[i].MinBytes )
                    return ( (double)fileSizeBytes / s_Thresholds[i].UnitBytes ).ToString( "n2", Culture ) + ' ' + s_UnitNames[s_Thresholds[i].UnitBytes];
            }

            // Reached by 1000 bytes or less, including zero and negative sizes.
            return fileSizeBytes.ToString( Culture ) + ' ' + s_UnitNames[1];
        }
        
		// We go in decreasing order on purpose.
		private static readonly SizeThreshold[] s_Thresholds = new[]
		{
			new SizeThreshold( 800 * OneGiB, OneTiB ), // 800 GiB
            new SizeThreshold( 10 * OneGiB, OneGiB ), // 10 GiB
            new SizeThreshold( 800 * OneMiB, OneGiB ), // 800 MiB
            new SizeThreshold( 10 * OneMiB, OneMiB ), // 10 MiB
            new SizeThreshold( 800 * OneKiB, OneMiB ), // 800 KiB
            new SizeThreshold( OneKiB * 10, OneKiB ), // 10 KiB
			new SizeThreshold( OneKiB - 24, OneKiB ), // 1000 Bytes
		};

        /// <summary>
        /// MinBytes is an exclusive lower bound and UnitBytes the divisor. The 800 MiB entry
        /// divides by GiB, so 838,860,801 bytes shows as 0.78 GiB, and the 1000-byte entry shows
        /// 1001 bytes as 0.98 KiB.
        /// </summary>
        private record SizeThreshold( long MinBytes, long UnitBytes );

        // Given N being a Byte, we have the follow unit conversions
        //  - Kibibyte (KiB) = N * 2^10 = N * 1024
        //  - Mebibyte (MiB) = N * 2^20 = N * 1048576
        //  - Gibibyte (GiB) = N * 2^30 = N * 1073741824
        //  - Tebibyte (TiB) = N * 2^40 = N * 1099511627776
        public const long OneKiB = 1024L;
        public const long OneMiB = 1048576L;
        public const long OneGiB = 1073741824L;
        public const long OneTiB = 1099511627776L;
        /// <summary>
        /// Keys must cover 1 and every UnitBytes in s_Thresholds, or formatting throws
        /// KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<long, string> s_UnitNames = new()
        {
            { 1, VelreLio.Factories.AccountIteratorFactory.InterruptDatabase(( -( -276153739 )) ^ 276108739 )},
            { OneKiB, VelreLio.Factories.AccountIteratorFactory.InterruptDatabase(1817091081 ^ 1817070663 )},
            { OneMiB, VelreLio.Factories.AccountIteratorFactory.InterruptDatabase(1985998494 ^ 1985953480 )},
            { OneGiB, VelreLio.Factories.AccountIteratorFactory.InterruptDatabase(-1923764165 ^ -1923784603)},
            { OneTiB, VelreLio.Factories.AccountIteratorFactory.InterruptDatabase(-220902716 ^ -220882270)},
        };
		
		[DebuggerBrowsable( DebuggerBrowsableState.Never )]
		private static readonly SizeOps s_Default = new();
		[DebuggerBrowsable( DebuggerBrowsableState.Never )]
		private readonly CultureInfo? m_Culture;
	}
}
