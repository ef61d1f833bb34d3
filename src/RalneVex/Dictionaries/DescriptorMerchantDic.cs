using RalneVex.Utilities;
using RalneVex.Watchers;
using GeneralDatabaseShared;
using VelreLio.DbOperations;
using VelreLio.Factories;

namespace RalneVex.Dictionaries;

/// <summary>
/// Per-key data context. It holds the shared connection found for the key and the case-pack
/// settings that are read once when it is built.
/// </summary>
internal class DescriptorMerchantDic
{
    private readonly string m_ValueModel;
    private readonly DbConnInfoAndLock _CustomerModel;
    private readonly InternalSettingDbOps<DbCasePackSettingId> getterModel;

    internal IDbReadOps LoginProperty => this._CustomerModel.GetReader();

    internal IDbWriteOps StopProperty => DbWriteTranOps.FirstLevelTran(this._CustomerModel);

    internal string MoveProperty => this.m_ValueModel;

    internal InternalSettingDbOps<DbCasePackSettingId> InternalSettings => this.getterModel;

    internal RepositoryModel CloneProperty => new RepositoryModel(this);

    static DescriptorMerchantDic()
    {
        AccountIteratorFactory.ClonePrototype();
        AccountIteratorFactory.SetDatabase();
    }

    internal DescriptorMerchantDic(string key)
    {
        this.m_ValueModel = key;
        // The read and write views both open their transactions on this one connection object.
        this._CustomerModel = StaticConnInfoAndLockPool.SeekProperty(key, "CasePack View Data Directory");
        // The settings object gets the reader only while it is being built. The reader is disposed
        // when this block ends.
        using (var db = this._CustomerModel.GetReader())
        {
            this.getterModel = new InternalSettingDbOps<DbCasePackSettingId>(db.InfoAndLock);
        }
    }

    internal IDbWriteTranOps SelectProperty(GeneralDatabaseShared.IDbWriteOps asset) => GeneralDatabaseShared.IDbWriteOps.CreateWriteTran(asset, true);

    internal IDbReadTranOps SetupProperty(IDbReadOps init) => IDbReadOps.CreateReadTran(init, true);

    /// <summary>
    /// Complete is reached only when the callback returns normally. An exception skips it, and the
    /// transaction is disposed without being completed.
    /// </summary>
    internal T CallProperty<T>(IDbWriteOps asset, Func<IDbWriteTranOps, T> result)
    {
      using (IDbWriteTranOps tranOps = this.SelectProperty(asset))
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
    /// The 0 is only there to reuse CallProperty and is thrown away.
    /// </summary>
    internal void SortProperty(IDbWriteOps init, Action<IDbWriteTranOps> caller)
    {
      this.CallProperty<int>(init, x =>
      {
        caller(x);
        return 0;
      });
    }

    internal T CheckProperty<T>(IDbReadOps def, Func<IDbReadTranOps, T> pred)
    {
      using (IDbReadTranOps dbReadTranOps = this.SetupProperty(def))
        return pred(dbReadTranOps);
    }

    /// <summary>
    /// The transaction stays open until the returned task ends and is disposed in the continuation,
    /// or at once when the callback throws before returning a task.
    /// A fault comes back from Result wrapped in an AggregateException.
    /// </summary>
    internal Task<T> PushProperty<T>(IDbReadOps config, Func<IDbReadTranOps, Task<T>> connection)
    {
      IDbReadTranOps tranOps = this.SetupProperty(config);
      Task<T> pending;
      try
      {
        pending = connection(tranOps);
      }
      catch
      {
        tranOps.Dispose();
        throw;
      }
      return pending.ContinueWith(task =>
      {
        tranOps.Dispose();
        return task.Result;
      }, TaskContinuationOptions.None);
    }
}
