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
			this.databaseVersionSettingId = databaseVersionSettingId;
			// Scripts run in version order, whatever order they are given in.
			this.databaseScripts = databaseScripts.OrderBy(x => Version.Parse(Normalize(x.DbVersion.ToString()))).ToArray();
			var connString = new SqliteConnectionStringBuilder { DataSource = fullDatabasePath, Mode = SqliteOpenMode.ReadWriteCreate }.ToString();
			infoAndLock = new DbConnInfoAndLock(new DbConnInfo(fullDatabasePath, connString, walMode), cancelToken);
		}

		/// <summary>
		/// Opens (or creates) the database and brings its schema up to the newest script.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static VersionedDatabaseInstaller<TEnum> Setup(string fullDatabasePath, 
			TEnum databaseVersionSettingId, 
			bool walMode, IEnumerable<IDatabaseVersionScript> databaseScripts,
			CancellationToken cancelToken) {
			var installer = new VersionedDatabaseInstaller<TEnum>(fullDatabasePath, databaseVersionSettingId, walMode, databaseScripts, cancelToken);
			installer.Install();
			return installer;
		}

		/// <summary>
		/// Runs commandText and throws when checkValue rejects the value it returns.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		static void ApplyAndCheck(SqliteConnection connection, string commandText, string description, Func<object, bool> checkValue) {
			using var command = connection.CreateCommand();
			command.CommandText = commandText;
			var value = command.ExecuteScalar();
			if (!checkValue(value))
				throw new InvalidOperationException($"{description} failed: {value}");
		}

		/// <summary>
		/// In one transaction: creates the settings table, runs each script newer than the installed
		/// version and records its version.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void Install() {
			if (infoAndLock.Info.WalMode)
				ApplyAndCheck(infoAndLock.DbConn, "PRAGMA journal_mode=WAL", "Setting WAL journal mode",
					x => string.Equals(x as string, "wal", StringComparison.OrdinalIgnoreCase));
			var settingOps = new InternalSettingDbOps<TEnum>(infoAndLock);
			using var tran = DbWriteTranOps.FirstLevelTran(infoAndLock);
			tran.Execute(InternalSettingDbOps<TEnum>.CreateTableSql);
			var installedVersion = ReadInstalledVersion(tran, settingOps);
			foreach (var script in databaseScripts) {
				var scriptVersion = Version.Parse(Normalize(script.DbVersion.ToString()));
				if (scriptVersion <= installedVersion)
					continue;
				script.Run(tran);
				settingOps.SetSetting(tran, databaseVersionSettingId, scriptVersion.ToString());
			}
			tran.Complete();
		}

		/// <summary>
		/// 0.0.0.0 when no version is recorded yet.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		Version ReadInstalledVersion(IDbWriteTranOps tran, InternalSettingDbOps<TEnum> settingOps) => 
			Version.Parse(Normalize(settingOps.GetNonBlankTextSettingIfFound(tran, databaseVersionSettingId) ?? "0.0"));

		/// <summary>
		/// Gives a version text all four parts, so "1.2" and "1.2.0.0" compare equal.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		static string Normalize(string versionText) {
			var version = Version.Parse(versionText);
			return new Version(version.Major, version.Minor, Math.Max(version.Build, 0), Math.Max(version.Revision, 0)).ToString();
		}
	}

}
