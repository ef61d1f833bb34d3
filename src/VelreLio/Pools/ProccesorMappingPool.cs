/*
 * Keeps one shared object that owns a pooled connection, an ID sequencer for the global tables and
 * the internal settings. Instance builds it on first use, and CreateInstance or RenewInstance
 * replace it. The transaction helpers start a first-level transaction on this connection when
 * handed none ops. Otherwise they nest in the caller's transaction, so the same work can run alone
 * or inside a larger one.
 */
using GeneralDatabaseShared;
using VelreLio.DbOperations;
using RalneVex.Utilities;
using VelreLio.Factories;
using VelreLio.Properties;
using VelreLio.Rules;
using VelreLio.States;
using Exception = System.Exception;

namespace VelreLio.Pools;

internal class ProccesorMappingPool
{
    /// <summary>
    /// Null until the first Instance access or CreateInstance call.
    /// </summary>
    private static ProccesorMappingPool m_Instance;
    private readonly DbConnInfoAndLock m_ConnInfo;
    private readonly DbGlobalSequences m_GlobalSequences;
    private readonly InternalSettingDbOps<InternalPrimitiveTypeE> m_InternalSettings;

    internal IDbReadOps NoReadOps => DbReadTranOps.None;

    internal IDbWriteOps NoWriteOps => DbWriteTranOps.None;

    internal DbGlobalSequences GlobalSequences => this.m_GlobalSequences;

    internal InternalSettingDbOps<InternalPrimitiveTypeE> InternalSettings => this.m_InternalSettings;

    /// <summary>
    /// Each access builds a new state object bound to this pool.
    /// </summary>
    internal RulesAlgoState RulesAlgoState => new RulesAlgoState(this);

    /// <summary>
    /// Each access builds a new rule bound to this pool.
    /// </summary>
    internal ParserRule ParserRule => new ParserRule(this);

    static ProccesorMappingPool()
    {
        AccountIteratorFactory.ClonePrototype();
        AccountIteratorFactory.SetDatabase();
    }

    private ProccesorMappingPool()
    {
        this.m_ConnInfo = StaticConnInfoAndLockPool.Get("CasePack View Data Directory", "CasePack View Data Directory");
        // The global sequencer reads its seeds here, and the transaction closes when the block
        // ends.
        using (var db = DbWriteTranOps.FirstLevelTran(this.m_ConnInfo))
        {
            this.m_GlobalSequences = new DbGlobalSequences(db);
            this.m_InternalSettings = new InternalSettingDbOps<InternalPrimitiveTypeE>(this.m_ConnInfo);
        }
    }

    internal static ProccesorMappingPool CreateInstance()
    {
      // The assignment and the return happen together, so Instance and the caller see the same new
      // object.
      return ProccesorMappingPool.m_Instance = new ProccesorMappingPool();
    }

    internal static void RenewInstance()
    {
      // The new object reseeds the global sequences from the current largest Ids.
      ProccesorMappingPool.CreateInstance();
    }

    /// <summary>
    /// The first access creates the instance. Later accesses return the cached one until
    /// CreateInstance replaces it.
    /// </summary>
    internal static ProccesorMappingPool Instance => ProccesorMappingPool.m_Instance ?? ProccesorMappingPool.CreateInstance();

    internal long NextId(DbGlobalSequenceTable table) => this.m_GlobalSequences.GetNextId(table);

    /// <summary>
    /// Gets a retriever over count IDs in one call, instead of calling NextId
    /// once per ID.
    /// </summary>
    internal DbIdSequenceRangeIdRetriever NextIds(
      DbGlobalSequenceTable table,
      int count)
    {
      return this.m_GlobalSequences.GetNextIds(table, count);
    }

    /// <summary>
    /// With NoWriteOps this opens a top-level transaction; otherwise it adds a nested one to ops.
    /// </summary>
    internal IDbWriteTranOps BeginWriteTran(IDbWriteOps ops) => ops.IsNone ? DbWriteTranOps.FirstLevelTran(this.m_ConnInfo) : ops.AddWriteTran();

    internal IDbReadTranOps BeginReadTran(IDbReadOps ops) => ops.IsNone ? DbWriteTranOps.FirstLevelTran(this.m_ConnInfo) : ops.AddReadTran();

    internal T WithWriteTran<T>(IDbWriteOps ops, Func<IDbWriteTranOps, T> work)
    {
      using (IDbWriteTranOps tranOps = this.BeginWriteTran(ops))
      {
        try
        {
          T obj = work(tranOps);
          // Complete is skipped when work throws, so that transaction is disposed uncompleted.
          tranOps.Complete();
          return obj;
        }
        catch (Exception ex)
        {
          // The exception is rethrown unchanged.
          throw;
        }
      }
    }

    /// <summary>
    /// The 0 only adapts the action to WithWriteTran and is discarded.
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
      // The continuation runs whatever the outcome, so the transaction is disposed even after a
      // fault.
      return run.ContinueWith<T>(previous =>
      {
        tranOps.Dispose();
        // A faulted or canceled task surfaces here as an AggregateException.
        return previous.Result;
      }, TaskContinuationOptions.None);
    }
}
