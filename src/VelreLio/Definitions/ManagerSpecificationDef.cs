using GeneralDatabaseShared;
using VelreLio.DbOperations;
using RalneVex.Utilities;
using VelreLio.Factories;
using VelreLio.Properties;
using RalneVex.Watchers;

namespace VelreLio.Definitions;

/// <summary>
/// One shared store like ProccesorMappingPool. Its IDs come from the pipelines sequences instead of
/// the global ones.
/// </summary>
internal class ManagerSpecificationDef
{
    private static ManagerSpecificationDef clientModel;
    private readonly DbConnInfoAndLock _ObjectModel;
    private readonly DbPipelinesSequences _ConsumerModel;
    private readonly InternalSettingDbOps<InternalPrimitiveTypeE> m_ClassModel;

    internal IDbReadOps ValidateProperty => DbReadTranOps.None;

    internal IDbWriteOps CreateProperty => DbWriteTranOps.None;

    internal DbPipelinesSequences CalculateProperty => this._ConsumerModel;

    internal InternalSettingDbOps<InternalPrimitiveTypeE> InternalSettings => this.m_ClassModel;

    internal ErrorMerchantWatcher PrepareProperty => new ErrorMerchantWatcher(this);

    static ManagerSpecificationDef()
    {
        AccountIteratorFactory.ClonePrototype();
        AccountIteratorFactory.SetDatabase();
    }

    private ManagerSpecificationDef()
    {
        this._ObjectModel = StaticConnInfoAndLockPool.Get("CasePack View Data Directory", "CasePack View Data Directory");
        // The sequences and settings get this reader only while they are built. It is disposed at
        // the end of the block.
        using (IDbReadTranOps dbReadTranOps = DbWriteTranOps.FirstLevelTran(this._ObjectModel))
        {
            this._ConsumerModel = new DbPipelinesSequences(dbReadTranOps);
            this.m_ClassModel = new InternalSettingDbOps<InternalPrimitiveTypeE>(this._ObjectModel);
        }
    }

    /// <summary>
    /// Replaces the cached instance every time it is called, even if one already exists.
    /// </summary>
    internal static void SearchProperty() => ManagerSpecificationDef.clientModel = new ManagerSpecificationDef();

    /// <summary>
    /// Creates the instance on the first read. After that it returns the cached one until
    /// SearchProperty runs again.
    /// </summary>
    internal static ManagerSpecificationDef StartProperty
    {
        get
        {
            if (ManagerSpecificationDef.clientModel == null)
                ManagerSpecificationDef.SearchProperty();
            return ManagerSpecificationDef.clientModel;
        }
    }

    internal long CancelProperty(DbPipelinesSequenceTable reference) => this._ConsumerModel.GetNextId(reference);

    /// <summary>
    /// Gets a retriever for previous_vis IDs from the given pipelines table in one call.
    /// </summary>
    internal DbIdSequenceRangeIdRetriever ConnectProperty(
      DbPipelinesSequenceTable setup,
      int previous_vis)
    {
      return this._ConsumerModel.GetNextIds(setup, previous_vis);
    }

    internal IDbWriteTranOps VerifyProperty(IDbWriteOps info) => info.IsNone ? DbWriteTranOps.FirstLevelTran(this._ObjectModel) : info.AddWriteTran();

    internal IDbReadTranOps FlushProperty(IDbReadOps ident) => ident.IsNone ? DbWriteTranOps.FirstLevelTran(this._ObjectModel) : ident.AddReadTran();

    /// <summary>
    /// Complete is called only after the callback returns. If it throws, the transaction is
    /// disposed uncompleted and the exception goes to the caller.
    /// </summary>
    internal T TestProperty<T>(IDbWriteOps reference, Func<IDbWriteTranOps, T> ivk)
    {
      using (IDbWriteTranOps tranOps = this.VerifyProperty(reference))
      {
        try
        {
          T obj = ivk(tranOps);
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
    /// The returned 0 only fits the action into TestProperty.
    /// </summary>
    internal void DestroyProperty(IDbWriteOps config, Action<IDbWriteTranOps> map)
    {
        this.TestProperty<int>(config, x =>
        {
            map(x);
            return 0;
        });
    }

    internal T InsertProperty<T>(IDbReadOps info, Func<IDbReadTranOps, T> pol)
    {
      using (IDbReadTranOps dbReadTranOps = this.FlushProperty(info))
        return pol(dbReadTranOps);
    }

    /// <summary>
    /// The transaction is disposed when the task finishes, whether it succeeds or fails. A failure
    /// comes back through Result as an AggregateException.
    /// </summary>
    internal Task<T> QueryProperty<T>(
      IDbReadOps task,
      Func<IDbReadTranOps, Task<T>> vis)
    {
        IDbReadTranOps tranOps = this.FlushProperty(task);
        Task<T> run;
        try
        {
            run = vis(tranOps);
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
