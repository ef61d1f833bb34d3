/*
 * Wraps one SQLite transaction and its connection for writes, and runs SQL through Dapper with
 * that transaction attached. FirstLevelTran waits for the lock token and then begins the top-level
 * transaction. Commit acts only on a transaction with no parent and only once, and TopLevelDispose
 * rolls back anything not committed before releasing the lock. The insert and update helpers build
 * SQL with quoted names and named parameters, then send it through Execute. None hands out one
 * shared NoWriteOps: its writes do nothing and report zero rows, its reads return empty or default
 * results, and its database properties throw.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Dapper;
using Microsoft.Data.Sqlite;
using GeneralDatabaseShared;
using GeneralShared;
using System.Runtime.CompilerServices;
using System.Diagnostics;

namespace GeneralDatabaseShared
{	
	/// <summary>
	/// There is a base interface that provides the read and write API. We additionally track the scope of this IDisposable object. It is, however, a kind of "placeholder". All subsequent write transactions hang off of this first, actually-typed transaction.
	/// </summary>
	public class DbWriteTranOps : DbTranOpsBase, IDbWriteTranOps
	{
		/// <summary>
		/// One instance serves every caller of None; it keeps no state, so sharing it is harmless.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly IDbWriteOps noWriteOps = new NoWriteOps();
		/// <summary>
		/// Set only after DirectTran.Commit returns, so a failed commit still leads to a rollback
		/// on dispose. It also makes a second Commit do nothing.
		/// </summary>
		bool isCommitted;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DbWriteTranOps(SqliteTransaction directTran, SqliteConnection directConn,
			DbConnInfoAndLock infoAndLock, bool tranHasParent, SimpleLockToken lockToken)
			: base(directTran, directConn, infoAndLock, tranHasParent, lockToken) {
		}

		/// <summary>
		/// The nested transaction joins this one: its Commit and dispose leave the outcome to this one.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IDbWriteTranOps AddWriteTran() => IDbWriteOps.CreateWriteTran(this, true);
		/// <summary>
		/// Callers check IsNone on the object they are given, as InternalSettingDbOps does, to
		/// decide whether to open a transaction of their own or join this one.
		/// </summary>
		public static IDbWriteOps None =>
			noWriteOps;
		
		/// <summary>
		/// Takes the lock token and begins the top-level transaction on the shared connection.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static DbWriteTranOps FirstLevelTran(DbConnInfoAndLock infoAndLock) {
			// The token is held before BeginTransaction, so the transaction begins under the lock;
			// TopLevelDispose releases the token last.
			var lockToken = infoAndLock.WaitForLockToken();
			var conn = infoAndLock.DbConn;
			return new DbWriteTranOps(conn.BeginTransaction(), conn, infoAndLock, false, lockToken);
		}

		/// <summary>
		/// Passing DirectTran makes Dapper run the command inside this transaction; the result is
		/// Dapper's count of affected rows.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public int Execute(DbSqlText sql) =>
			DirectConn.Execute(sql.SqlText, sql.SqlArgsForDbDriver, DirectTran);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override T ExecuteScalar<T>(DbSqlText sql) =>
			DirectConn.ExecuteScalar<T>(sql.SqlText, sql.SqlArgsForDbDriver, DirectTran);

		/// <summary>
		/// Only the top-level transaction commits; a nested one leaves it to the outer one.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Commit() {
			// A nested transaction returns without touching DirectTran, so only the top level
			// decides the outcome.
			if (HasParent || isCommitted) return;
			DirectTran.Commit();
			isCommitted = true;
		}

		/// <summary>
		/// Callers finish their work with Complete, as SetSetting and Install do.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Complete() => Commit();

		/// <inheritdoc />
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void TopLevelDispose() {
			// Rollback runs when Commit never completed, for example when an exception skipped
			// Complete. The transaction is disposed before the lock token is released.
			if (!isCommitted) DirectTran.Rollback();
			DirectTran.Dispose();
			LockToken.Dispose();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int ExecuteInsert(string table, IDbPairList pairs) => Insert("INSERT", table, pairs);

		/// <summary>
		/// OR REPLACE makes SQLite delete a row whose key conflicts before inserting, which is how
		/// SetSetting overwrites a setting with the same Name.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public int ExecuteInsertOrReplace(string table, IDbPairList pairs) => Insert("INSERT OR REPLACE", table, pairs);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int ExecuteUpdate(string table, IDbPairList toUpdate, DbWhere where) {
			// The new values bind as @set_<name>, so a column can be both set and matched by the where.
			var set = ProperColumnsPairList.Create(toUpdate);
			var args = where.Pairs.ToDriverArgs("", set.ToDriverArgs("set_"));
			// For table T and a new value for Value, this builds UPDATE "T" SET "Value" =
			// @set_Value WHERE followed by the where's clause. The where keeps its own parameter
			// names.
			return Execute(new DbSqlText(
				$"UPDATE \"{table}\" SET {string.Join(", ", set.Select(x => $"\"{x.Name}\" = @set_{x.Name}"))} WHERE {where.WhereClause}",
				args));
		}

		int Insert(string verb, string table, IDbPairList pairs) {
			var proper = ProperColumnsPairList.Create(pairs);
			return Execute(new DbSqlText(
				$"{verb} INTO \"{table}\" ({string.Join(", ", proper.Select(x => $"\"{x.Name}\""))}) VALUES ({string.Join(", ", proper.Select(x => $"@{x.Name}"))})",
				proper.ToDriverArgs()));
		}

		/// <summary>
		/// Backs None. Writes run no SQL and return 0. Commit and Dispose do nothing. Reads return
		/// empty lists or default values. Members that would expose the connection, transaction,
		/// lock or a nested transaction throw.
		/// </summary>
		protected class NoWriteOps : IDbWriteOps,IDbReadOps
		{
			/// <summary>
			/// This builds the exception and each member throws it, so every failed access gets a
			/// new exception object.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			static Exception NoDatabaseError() =>
				new InvalidOperationException(@"There is no database behind the None instance.");
			public SqliteTransaction DirectTran =>
				throw NoDatabaseError();
			public SqliteConnection DirectConn =>
				throw NoDatabaseError();
			public DbConnInfoAndLock InfoAndLock =>
				throw NoDatabaseError();
			public SimpleLockToken LockToken =>
				throw NoDatabaseError();
			[MethodImpl(MethodImplOptions.NoInlining)]
			public IDbReadTranOps AddReadTran() => throw NoDatabaseError();
			[MethodImpl(MethodImplOptions.NoInlining)]
			public IDbWriteTranOps AddWriteTran() => throw NoDatabaseError();

			[MethodImpl(MethodImplOptions.NoInlining)]
				public void Commit() {
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
				public void Dispose() {
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
				public int Execute(DbSqlText sql) => 0;

			[MethodImpl(MethodImplOptions.NoInlining)]
				public int ExecuteInsert(string table, IDbPairList pairs) => 0;

			[MethodImpl(MethodImplOptions.NoInlining)]
				public int ExecuteInsertOrReplace(string table, IDbPairList pairs) => 0;

			[MethodImpl(MethodImplOptions.NoInlining)]
				public T ExecuteScalar<T>(DbSqlText sql) => default!;

			[MethodImpl(MethodImplOptions.NoInlining)]
				public int ExecuteUpdate(string table, IDbPairList toUpdate, DbWhere where) => 0;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public IReadOnlyList<T> Query<T>(DbSqlText sql) => 
				Array.Empty<T>();

			[MethodImpl(MethodImplOptions.NoInlining)]
			public IReadOnlyList<object> Query(DbSqlText sql) => 
				Array.Empty<object>();

			/// <summary>
			/// These return default when there are no rows, where Dapper's QueryFirst and
			/// QuerySingle would throw; a reference type gets null and a value type gets zero.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public T QueryFirst<T>(DbSqlText sql) => default!;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public object QueryFirst(DbSqlText sql) => default;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public T QueryFirstOrDefault<T>(DbSqlText sql) => default!;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public object QueryFirstOrDefault(DbSqlText sql) => default;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public T QuerySingle<T>(DbSqlText sql) => default!;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public object QuerySingle(DbSqlText sql) => default;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public T QuerySingleOrDefault<T>(DbSqlText sql) => default!;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public object QuerySingleOrDefault(DbSqlText sql) => default;

			/// <summary>
			/// The async forms return tasks that have already completed, holding the same empty or
			/// default results as the sync forms.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public Task<IReadOnlyList<T>> QueryAsync<T>(DbSqlText sql) =>
				Task.FromResult<IReadOnlyList<T>>(Array.Empty<T>());

			[MethodImpl(MethodImplOptions.NoInlining)]
			public Task<IReadOnlyList<object>> QueryAsync(DbSqlText sql) =>
				Task.FromResult<IReadOnlyList<object>>(Array.Empty<object>());

			[MethodImpl(MethodImplOptions.NoInlining)]
			public Task<T> QueryFirstAsync<T>(DbSqlText sql)=>
				Task.FromResult(default(T)!);

			[MethodImpl(MethodImplOptions.NoInlining)]
			public Task<object> QueryFirstAsync(DbSqlText sql)=>
				Task.FromResult(default(object));

			[MethodImpl(MethodImplOptions.NoInlining)]
			public Task<T> QueryFirstOrDefaultAsync<T>(DbSqlText sql)=>
				Task.FromResult(default(T)!);

			[MethodImpl(MethodImplOptions.NoInlining)]
			public Task<object> QueryFirstOrDefaultAsync(DbSqlText sql)=>
				Task.FromResult(default(object));

			[MethodImpl(MethodImplOptions.NoInlining)]
			public Task<T> QuerySingleAsync<T>(DbSqlText sql)=>
				Task.FromResult(default(T)!);

			[MethodImpl(MethodImplOptions.NoInlining)]
			public Task<object> QuerySingleAsync(DbSqlText sql)=>
				Task.FromResult(default(object));

			[MethodImpl(MethodImplOptions.NoInlining)]
			public Task<T> QuerySingleOrDefaultAsync<T>(DbSqlText sql)=>
				Task.FromResult(default(T)!);

			[MethodImpl(MethodImplOptions.NoInlining)]
			public Task<object> QuerySingleOrDefaultAsync(DbSqlText sql)=>
				Task.FromResult(default(object));

			/// <summary>
			/// This is the flag BeginWriteTran and BeginReadTran in InternalSettingDbOps test to
			/// tell None from a real transaction.
			/// </summary>
			public bool IsNone => true;

		}
	}
}
