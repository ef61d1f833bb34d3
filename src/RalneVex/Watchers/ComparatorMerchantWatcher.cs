using RalneVex.Authentication;
using RalneVex.Composer;
using RalneVex.Maps;
using GeneralDatabaseShared;
using VelreLio.Factories;
using VelreLio.Resolver;

namespace RalneVex.Watchers;

internal partial class ComparatorMerchantWatcher : DbReadTranOps, PublisherModel, IDbReadTranOps, IDbReadOps, IDisposable, RoleAnnotationMapping, ImporterPropertyAuth
{
    private readonly WatcherAttrComp m_Composition;

    /// <summary>
    /// Returns a small ParameterSpecification that holds only the settings, not a full watcher.
    /// </summary>
    internal static RoleAnnotationMapping CreateReadMapping(WatcherAttrComp composition) => new ComparatorMerchantWatcher.ParameterSpecification(composition);

    public WatcherAttrComp GetComposition() => this.m_Composition;

    /// <summary>
    /// A read transaction over the case that tran resolves.
    /// </summary>
    internal static PublisherModel OpenReadFor(ProcessMerchantWatcher tran) => new ComparatorMerchantWatcher.ParameterSpecification(tran.GetComposition()).OpenRead();

    /// <summary>
    /// The watcher is itself a read transaction on the case, so it reads for its callers.
    /// </summary>
    public PublisherModel OpenRead() => this;

    internal static ComparatorMerchantWatcher Open(WatcherAttrComp composition) => new ComparatorMerchantWatcher(composition);

    /// <summary>
    /// A top-level read transaction on the case's connection; disposing the watcher ends it.
    /// </summary>
    internal ComparatorMerchantWatcher(WatcherAttrComp composition) : this(composition, composition.CaseDb().GetReader()) { }

    private ComparatorMerchantWatcher(WatcherAttrComp composition, IDbReadOps reader)
        : base(reader.DirectTran, reader.DirectConn, reader.InfoAndLock, false, reader.LockToken) => this.m_Composition = composition;

    /// <summary>
    /// The callback reads through this watcher's own transaction.
    /// </summary>
    public T Read<T>(Func<PublisherModel, T> read) => read(this.OpenRead());

    public Task<T> ReadAsync<T>(Func<PublisherModel, Task<T>> read) => read(this.OpenRead());

    static ComparatorMerchantWatcher()
    {
        AccountIteratorFactory.ClonePrototype();
        AccountIteratorFactory.SetDatabase();
    }

    /// <summary>
    /// Small read-only wrapper over one settings object.
    /// </summary>
    private class ParameterSpecification : DbReadTranOps.NoReadOps, RoleAnnotationMapping, IDbReadOps, IDisposable, ImporterPropertyAuth
    {
        private readonly WatcherAttrComp m_Composition;

        public WatcherAttrComp GetComposition() => this.m_Composition;

        /// <summary>
        /// Each call opens a new read transaction on the case; Read and ReadAsync end it.
        /// </summary>
        public PublisherModel OpenRead() => new ComparatorMerchantWatcher(this.m_Composition);

        public T Read<T>(Func<PublisherModel, T> read) { using var tran = this.OpenRead(); return read(tran); }

        public async Task<T> ReadAsync<T>(Func<PublisherModel, Task<T>> read) { using var tran = this.OpenRead(); return await read(tran); }

        internal ParameterSpecification(WatcherAttrComp composition) => this.m_Composition = composition;

        static ParameterSpecification()
        {
            AccountIteratorFactory.ClonePrototype();
            AccountIteratorFactory.SetDatabase();
        }
    }
}
