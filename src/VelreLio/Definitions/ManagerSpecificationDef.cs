/*
 * Keeps one shared object that owns a pooled connection, an ID sequencer for the pipelines tables
 * and the internal settings. Instance creates it lazily, and RenewInstance replaces it. The
 * helpers take the caller's ops. When ops is none, they open a first-level transaction on the held
 * connection; otherwise they nest inside the caller's transaction. Writes are completed only when
 * the work returns, and async reads keep their transaction until the task ends.
 */
using GeneralDatabaseShared;
using VelreLio.DbOperations;
using RalneVex.Utilities;
using VelreLio.Factories;
using VelreLio.Properties;
using RalneVex.Watchers;

namespace VelreLio.Definitions;

internal class ManagerSpecificationDef
{
    /// <summary>
    /// Null until the first Instance read or RenewInstance call. Callers holding an older instance
    /// keep it.
    /// </summary>
    private static ManagerSpecificationDef m_Instance;
    private readonly DbConnInfoAndLock m_ConnInfo;
    private readonly DbPipelinesSequences m_PipelinesSequences;
    private readonly InternalSettingDbOps<InternalPrimitiveTypeE> m_InternalSettings;

    internal IDbReadOps NoReadOps => DbReadTranOps.None;

    internal IDbWriteOps NoWriteOps => DbWriteTranOps.None;

    internal DbPipelinesSequences PipelinesSequences => this.m_PipelinesSequences;

    internal InternalSettingDbOps<InternalPrimitiveTypeE> InternalSettings => this.m_InternalSettings;

    /// <summary>
    /// A new watcher is built on each access.
    /// </summary>
    internal ErrorMerchantWatcher ErrorMerchantWatcher => new ErrorMerchantWatcher(this);

    static ManagerSpecificationDef()
    {
        AccountIteratorFactory.ClonePrototype();
        AccountIteratorFactory.SetDatabase();
    }

    private ManagerSpecificationDef()
    {
        this.m_ConnInfo = StaticConnInfoAndLockPool.Get("CasePack View Data Directory", "CasePack View Data Directory");
        // The sequencer seeds its starting Ids through this transaction, which ends with the
        // block.
        using (IDbReadTranOps dbReadTranOps = DbWriteTranOps.FirstLevelTran(this.m_ConnInfo))
        {
            this.m_PipelinesSequences = new DbPipelinesSequences(dbReadTranOps);
            // The settings take the connection info rather than the transaction.
            this.m_InternalSettings = new InternalSettingDbOps<InternalPrimitiveTypeE>(this.m_ConnInfo);
        }
    }

    /// <summary>
    /// A new instance reseeds the pipelines sequences from the tables' current largest Ids.
    /// </summary>
    internal static void RenewInstance() => ManagerSpecificationDef.m_Instance = new ManagerSpecificationDef();

    /// <summary>
    /// Creates the instance on the first read. After that it returns the cached one until
    /// RenewInstance runs again.
    /// </summary>
    internal static ManagerSpecificationDef Instance
    {
        get
        {
            if (ManagerSpecificationDef.m_Instance == null)
                ManagerSpecificationDef.RenewInstance();
            return ManagerSpecificationDef.m_Instance;
        }
    }

    internal long NextId(DbPipelinesSequenceTable table) => this.m_PipelinesSequences.GetNextId(table);

    /// <summary>
    /// Gets a retriever for count IDs from the given pipelines table in one call.
    /// </summary>
    internal DbIdSequenceRangeIdRetriever NextIds(
      DbPipelinesSequenceTable table,
      int count)
    {
      return this.m_PipelinesSequences.GetNextIds(table, count);
    }

    internal IDbWriteTranOps BeginWriteTran(IDbWriteOps ops) => ops.IsNone ? DbWriteTranOps.FirstLevelTran(this.m_ConnInfo) : ops.AddWriteTran();

    /// <summary>
    /// For example, passing NoReadOps starts a fresh transaction, while a live transaction gets a
    /// nested one added to it.
    /// </summary>
    internal IDbReadTranOps BeginReadTran(IDbReadOps ops) => ops.IsNone ? DbWriteTranOps.FirstLevelTran(this.m_ConnInfo) : ops.AddReadTran();

    internal T WithWriteTran<T>(IDbWriteOps ops, Func<IDbWriteTranOps, T> work)
    {
      using (IDbWriteTranOps tranOps = this.BeginWriteTran(ops))
      {
        try
        {
          T obj = work(tranOps);
          // Complete is reached only if work returns; if work throws, the transaction is disposed
          // without it.
          tranOps.Complete();
          return obj;
        }
        catch (Exception ex)
        {
          // A bare throw keeps the original stack trace.
          throw;
        }
      }
    }

    /// <summary>
    /// The returned 0 only fits the action into WithWriteTran.
    /// </summary>
    internal void DoInWriteTran(IDbWriteOps ops, Action<IDbWriteTranOps> work)
    {
        this.WithWriteTran<int>(ops, x =>
        {
            work(x);
            return 0;
        });
    }

    internal T WithReadTran<T>(IDbReadOps ops, Func<IDbReadTranOps, T> work)
    {
      using (IDbReadTranOps dbReadTranOps = this.BeginReadTran(ops))
        return work(dbReadTranOps);
    }

    internal Task<T> WithReadTranAsync<T>(
      IDbReadOps ops,
      Func<IDbReadTranOps, Task<T>> work)
    {
        IDbReadTranOps tranOps = this.BeginReadTran(ops);
        Task<T> run;
        try
        {
            run = work(tranOps);
        }
        catch
        {
            // A callback that throws before it returns a task leaves no task to dispose after.
            tranOps.Dispose();
            throw;
        }
        // With TaskContinuationOptions.None the continuation runs on success, fault or
        // cancellation, so the transaction is always disposed.
        return run.ContinueWith<T>(previous =>
        {
            tranOps.Dispose();
            // Result rethrows a fault or cancellation wrapped in an AggregateException.
            return previous.Result;
        }, TaskContinuationOptions.None);
    }
}
