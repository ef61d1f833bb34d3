using GeneralDatabaseShared;
using VelreLio.DbOperations;
using RalneVex.Utilities;
using VelreLio.Factories;
using VelreLio.Properties;
using VelreLio.Rules;
using VelreLio.States;
using Exception = System.Exception;

namespace VelreLio.Pools;

/// <summary>
/// One shared store for the data-directory connection, holding the global ID sequences and the
/// settings.
/// </summary>
internal class ProccesorMappingPool
{
    private static ProccesorMappingPool m_ProxyModel;
    private readonly DbConnInfoAndLock _InterceptorModel;
    private readonly DbGlobalSequences _SetterModel;
    private readonly InternalSettingDbOps<InternalPrimitiveTypeE> roleModel;

    internal IDbReadOps AddProperty => DbReadTranOps.None;

    internal IDbWriteOps ForgotProperty => DbWriteTranOps.None;

    internal DbGlobalSequences InitProperty => this._SetterModel;

    internal InternalSettingDbOps<InternalPrimitiveTypeE> InternalSettings => this.roleModel;

    internal RulesAlgoState CompareProperty => new RulesAlgoState(this);

    internal ParserRule PatchProperty => new ParserRule(this);

    static ProccesorMappingPool()
    {
        AccountIteratorFactory.ClonePrototype();
        AccountIteratorFactory.SetDatabase();
    }

    private ProccesorMappingPool()
    {
        this._InterceptorModel = StaticConnInfoAndLockPool.Get("CasePack View Data Directory", "CasePack View Data Directory");
        // The sequences and settings get this reader only during construction. It is disposed
        // right after.
        using (var db = DbWriteTranOps.FirstLevelTran(this._InterceptorModel))
        {
            this._SetterModel = new DbGlobalSequences(db);
            this.roleModel = new InternalSettingDbOps<InternalPrimitiveTypeE>(this._InterceptorModel);
        }
    }

    /// <summary>
    /// Always builds a new instance and replaces the cached one. Callers that already hold the old
    /// instance keep using it.
    /// </summary>
    internal static ProccesorMappingPool ChangeProperty()
    {
      return ProccesorMappingPool.m_ProxyModel = new ProccesorMappingPool();
    }

    /// <summary>
    /// Forces a fresh instance and ignores the return value.
    /// </summary>
    internal static void EnableProperty()
    {
      ProccesorMappingPool.ChangeProperty();
    }

    /// <summary>
    /// The first access creates the instance. Later accesses return the cached one until
    /// ChangeProperty replaces it.
    /// </summary>
    internal static ProccesorMappingPool FindProperty => ProccesorMappingPool.m_ProxyModel ?? ProccesorMappingPool.ChangeProperty();

    internal long InstantiateProperty(DbGlobalSequenceTable item) => this._SetterModel.GetNextId(item);

    /// <summary>
    /// Gets a retriever over offset_pol IDs in one call, instead of calling InstantiateProperty
    /// once per ID.
    /// </summary>
    internal DbIdSequenceRangeIdRetriever PostProperty(
      DbGlobalSequenceTable reference,
      int offset_pol)
    {
      return this._SetterModel.GetNextIds(reference, offset_pol);
    }

    internal IDbWriteTranOps RegisterProperty(IDbWriteOps res) => res.IsNone ? DbWriteTranOps.FirstLevelTran(this._InterceptorModel) : res.AddWriteTran();

    internal IDbReadTranOps UpdateProperty(IDbReadOps res) => res.IsNone ? DbWriteTranOps.FirstLevelTran(this._InterceptorModel) : res.AddReadTran();

    /// <summary>
    /// Complete runs only if the callback returns normally. On an exception the transaction is
    /// disposed uncompleted and the exception is rethrown.
    /// </summary>
    internal T CollectProperty<T>(IDbWriteOps ident, Func<IDbWriteTranOps, T> result)
    {
      using (IDbWriteTranOps tranOps = this.RegisterProperty(ident))
      {
        try
        {
          T obj = result(tranOps);
          tranOps.Complete();
          return obj;
        }
        catch (Exception ex)
        {
          throw;
        }
      }
    }

    /// <summary>
    /// The 0 only adapts the action to CollectProperty and is discarded.
    /// </summary>
    internal void RateProperty(IDbWriteOps asset, Action<IDbWriteTranOps> cfg)
    {
      this.CollectProperty<int>(asset, x =>
      {
        cfg(x);
        return 0;
      });
    }

    internal T VisitProperty<T>(IDbReadOps v, Func<IDbReadTranOps, T> pred)
    {
      using (IDbReadTranOps dbReadTranOps = this.UpdateProperty(v))
        return pred(dbReadTranOps);
    }

    /// <summary>
    /// The transaction is disposed only when the task finishes. Faults reach the caller as an
    /// AggregateException from Result.
    /// </summary>
    internal Task<T> FillProperty<T>(
      IDbReadOps task,
      Func<IDbReadTranOps, Task<T>> ivk)
    {
      IDbReadTranOps tranOps = this.UpdateProperty(task);
      Task<T> run;
      try
      {
        run = ivk(tranOps);
      }
      catch
      {
        // A callback that throws before it returns a task leaves no task to dispose after.
        tranOps.Dispose();
        throw;
      }
      return run.ContinueWith<T>(previous =>
      {
        tranOps.Dispose();
        return previous.Result;
      }, TaskContinuationOptions.None);
    }
}
