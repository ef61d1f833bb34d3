using System;
using System.Runtime.CompilerServices;

namespace GeneralDatabaseShared
{	
	/// <summary>
	/// Provides "getter/setter" access to settings through a supplied database connection manager (since sqlite is so slow to open and close connections).
	/// </summary>
	public class InternalSettingDbOps<T> where T :struct, Enum
	{
		readonly DbConnInfoAndLock infoAndLock;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public InternalSettingDbOps(DbConnInfoAndLock infoAndLock) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		IDbWriteTranOps BeginWriteTran(IDbWriteOps parentTran) => null;

		[MethodImpl(MethodImplOptions.NoInlining)]
		IDbReadTranOps BeginReadTran(IDbReadOps parentTran) => null;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetSetting(IDbWriteOps parentTran, T setting, DbPairValue newValue) {
			
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		string? ReadTextSetting(IDbReadOps parentTran, T setting, bool requireNonBlank, bool throwIfMissing) => 
			default;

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
			null!;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string GetNonBlankTextSetting(IDbReadOps parentTran, T setting) => 
			null!;

	}
}
