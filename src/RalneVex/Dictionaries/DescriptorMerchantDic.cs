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
            this.settings = new InternalSettingDbOps<DbCasePackSettingId>(db.InfoAndLock);
        }
    }

    internal IDbWriteTranOps BeginWrite(GeneralDatabaseShared.IDbWriteOps ops) => GeneralDatabaseShared.IDbWriteOps.CreateWriteTran(ops, true);

    internal IDbReadTranOps BeginRead(IDbReadOps ops) => IDbReadOps.CreateReadTran(ops, true);

    /// <summary>
    /// Complete is reached only when the callback returns normally. An exception skips it, and the
    /// transaction is disposed without being completed.
    /// </summary>
    internal T WriteResult<T>(IDbWriteOps ops, Func<IDbWriteTranOps, T> write)
    {
      using (IDbWriteTranOps tranOps = this.BeginWrite(ops))
      {
        T obj = write(tranOps);
        tranOps.Complete();
        return obj;
      }
    }

    /// <summary>
    /// The 0 is only there to reuse WriteResult and is thrown away.
    /// </summary>
    internal void Write(IDbWriteOps ops, Action<IDbWriteTranOps> write)
    {
      this.WriteResult<int>(ops, x =>
      {
        write(x);
        return 0;
      });
    }

    internal T Read<T>(IDbReadOps ops, Func<IDbReadTranOps, T> read)
    {
      using (IDbReadTranOps dbReadTranOps = this.BeginRead(ops))
        return read(dbReadTranOps);
    }

    /// <summary>
    /// The transaction stays open until the returned task ends and is disposed in the continuation,
    /// or at once when the callback throws before returning a task.
    /// A fault comes back from Result wrapped in an AggregateException.
    /// </summary>
    internal Task<T> ReadAsync<T>(IDbReadOps ops, Func<IDbReadTranOps, Task<T>> read)
    {
      IDbReadTranOps tranOps = this.BeginRead(ops);
      Task<T> pending;
      try
      {
        pending = read(tranOps);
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
