using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Data.Sqlite;
using GeneralDatabaseShared;
using GeneralShared;
using System.Runtime.CompilerServices;
using System.Diagnostics;

namespace GeneralDatabaseShared
{	
	/// <summary>
	/// The installed schema version is read through InternalSettingDbOps keyed by the same enum,
	/// under databaseVersionSettingId.
	/// </summary>
	public class VersionedDatabaseInstaller<TEnum> where TEnum :struct, Enum
	{
		readonly IReadOnlyList<IDatabaseVersionScript> databaseScripts;

		readonly TEnum databaseVersionSettingId;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly DbConnInfoAndLock infoAndLock;

		public DbConnInfoAndLock InfoAndLock => infoAndLock;

		/// <summary>
		/// Private, so instances come only from Setup.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		VersionedDatabaseInstaller(
			string fullDatabasePath, TEnum databaseVersionSettingId, bool walMode, 
			IEnumerable<IDatabaseVersionScript> databaseScripts,CancellationToken cancelToken) {
			
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static VersionedDatabaseInstaller<TEnum> Setup(string fullDatabasePath, 
			TEnum databaseVersionSettingId, 
			bool walMode, IEnumerable<IDatabaseVersionScript> databaseScripts,
			CancellationToken cancelToken) => null;

		[MethodImpl(MethodImplOptions.NoInlining)]
		static void ApplyAndCheck(SqliteConnection connection, string commandText, string description, Func<object, bool> checkValue) {

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void Install() {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		Version ReadInstalledVersion(IDbWriteTranOps tran, InternalSettingDbOps<TEnum> settingOps) => 
			default;

		[MethodImpl(MethodImplOptions.NoInlining)]
		static string Normalize(string key) => null;
	}

}
