using System;
using System.Runtime.CompilerServices;

namespace GeneralDatabaseShared
{	
	/// <summary>
	/// Provides "getter/setter" access to settings through a supplied database connection manager (since sqlite is so slow to open and close connections).
	/// </summary>
	public class InternalSettingDbOps<T> where T :struct, Enum
	{
		/// <summary>
		/// One row per setting, keyed by the enum member's name; VersionedDatabaseInstaller creates it.
		/// </summary>
		internal const string CreateTableSql =
			"CREATE TABLE IF NOT EXISTS InternalSettings (Name TEXT NOT NULL PRIMARY KEY, Value TEXT)";

		readonly DbConnInfoAndLock infoAndLock;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public InternalSettingDbOps(DbConnInfoAndLock infoAndLock) {
			this.infoAndLock = infoAndLock;
		}

		/// <summary>
		/// Takes the connection of the given transaction.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public InternalSettingDbOps(IDbReadOps db) : this(db.InfoAndLock) {
		}

		/// <summary>
		/// With no outer transaction (None) the setting gets a transaction of its own; else it joins the outer one.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		IDbWriteTranOps BeginWriteTran(IDbWriteOps parentTran) =>
			parentTran.IsNone ? DbWriteTranOps.FirstLevelTran(infoAndLock) : parentTran.AddWriteTran();

		[MethodImpl(MethodImplOptions.NoInlining)]
		IDbReadTranOps BeginReadTran(IDbReadOps parentTran) =>
			parentTran.IsNone ? infoAndLock.GetReader() : parentTran.AddReadTran();

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetSetting(IDbWriteOps parentTran, T setting, DbPairValue newValue) {
			using var tran = BeginWriteTran(parentTran);
			tran.ExecuteInsertOrReplace("InternalSettings",
				ProperColumnsPairList.Create(DbPair.Pair("Name", setting.ToString()), DbPair.Pair("Value", newValue)));
			tran.Complete();
		}

		/// <summary>
		/// A missing row, a null value and (with requireNonBlank) a blank value all count as missing.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		string? ReadTextSetting(IDbReadOps parentTran, T setting, bool requireNonBlank, bool throwIfMissing) {
			using var tran = BeginReadTran(parentTran);
			var where = DbWhere.OneEquals("Name", setting.ToString());
			var value = tran.QuerySingleOrDefault<string?>(
				new DbSqlText($"SELECT Value FROM InternalSettings WHERE {where.WhereClause}", where.Pairs));
			if (value == null || (requireNonBlank && string.IsNullOrWhiteSpace(value))) {
				if (throwIfMissing)
					throw new KeyNotFoundException($"Setting {setting} is missing{(requireNonBlank ? " or blank" : "")}.");
				return null;
			}
			return value;
		}

		/// <summary>
		/// Both "IfFound" readers pass throwIfMissing as false, so an absent setting comes back as
		/// null and not as an error.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public string? GetTextSettingIfFound(IDbReadOps parentTran, T setting) => 
			ReadTextSetting(parentTran, setting, false, false);
		
		/// <summary>
		/// Same as above but with requireNonBlank set to true, which adds the blank-text rule to
		/// the lookup.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public string? GetNonBlankTextSettingIfFound(IDbReadOps parentTran, T setting) => 
			ReadTextSetting(parentTran, setting, true, false);
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public string GetTextSetting(IDbReadOps parentTran, T setting) => 
			ReadTextSetting(parentTran, setting, false, true)!;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string GetNonBlankTextSetting(IDbReadOps parentTran, T setting) => 
			ReadTextSetting(parentTran, setting, true, true)!;

	}
}
