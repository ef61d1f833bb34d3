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
    private readonly string m_Key;
    private readonly DbConnInfoAndLock _Db;
    private readonly InternalSettingDbOps<DbCasePackSettingId> settings;

    internal IDbReadOps Reader => this._Db.GetReader();

    internal IDbWriteOps Writer => DbWriteTranOps.FirstLevelTran(this._Db);

    internal string Key => this.m_Key;

    internal InternalSettingDbOps<DbCasePackSettingId> InternalSettings => this.settings;

    internal RepositoryModel Rules => new RepositoryModel(this);

    static DescriptorMerchantDic()
    {
        AccountIteratorFactory.ClonePrototype();
        AccountIteratorFactory.SetDatabase();
    }

    internal DescriptorMerchantDic(string key)
    {
        this.m_Key = key;
        // The read and write views both open their transactions on this one connection object.
        this._Db = StaticConnInfoAndLockPool.Get(key, "CasePack View Data Directory");
        // The settings object gets the reader only while it is being built. The reader is disposed
        // when this block ends.
        using (var db = this._Db.GetReader())
        {
            this.settings = new InternalSettingDbOps<DbCasePackSettingId>(db.ConnectionInitiator);
        }
    }

    internal IDbWriteTranOps BeginWrite(GeneralDatabaseShared.IDbWriteOps asset) => GeneralDatabaseShared.IDbWriteOps.CorrectionMap(asset, true);

    internal IDbReadTranOps BeginRead(IDbReadOps init) => IDbReadOps.ExportMap(init, true);

    /// <summary>
    /// Complete is reached only when the callback returns normally. An exception skips it, and the
    /// transaction is disposed without being completed.
    /// </summary>
    internal T WriteResult<T>(IDbWriteOps asset, Func<IDbWriteTranOps, T> result)
    {
      using (IDbWriteTranOps tranOps = this.BeginWrite(asset))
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
    /// The 0 is only there to reuse WriteResult and is thrown away.
    /// </summary>
    internal void Write(IDbWriteOps init, Action<IDbWriteTranOps> caller)
    {
      this.WriteResult<int>(init, x =>
      {
        caller(x);
        return 0;
      });
    }

    internal T Read<T>(IDbReadOps def, Func<IDbReadTranOps, T> pred)
    {
      using (IDbReadTranOps dbReadTranOps = this.BeginRead(def))
        return pred(dbReadTranOps);
    }

    /// <summary>
    /// The transaction stays open until the returned task ends and is disposed in the continuation,
    /// or at once when the callback throws before returning a task.
    /// A fault comes back from Result wrapped in an AggregateException.
    /// </summary>
    internal Task<T> ReadAsync<T>(IDbReadOps config, Func<IDbReadTranOps, Task<T>> connection)
    {
      IDbReadTranOps tranOps = this.BeginRead(config);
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
