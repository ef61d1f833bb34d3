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
    internal static RoleAnnotationMapping CreateReadMapping(WatcherAttrComp value) => new ComparatorMerchantWatcher.ParameterSpecification(value);

    public WatcherAttrComp GetComposition() => this.m_Composition;

    /// <summary>
    /// A read transaction over the case that init resolves.
    /// </summary>
    internal static PublisherModel OpenReadFor(ProcessMerchantWatcher init) => new ComparatorMerchantWatcher.ParameterSpecification(init.GetComposition()).OpenRead();

    /// <summary>
    /// The watcher is itself a read transaction on the case, so it reads for its callers.
    /// </summary>
    public PublisherModel OpenRead() => this;

    internal static ComparatorMerchantWatcher Open(WatcherAttrComp key) => new ComparatorMerchantWatcher(key);

    /// <summary>
    /// A top-level read transaction on the case's connection; disposing the watcher ends it.
    /// </summary>
    internal ComparatorMerchantWatcher(WatcherAttrComp key) : this(key, key.CaseDb().GetReader()) { }

    private ComparatorMerchantWatcher(WatcherAttrComp key, IDbReadOps reader)
        : base(reader.DirectTran, reader.DirectConn, reader.ConnectionInitiator, false, reader.LockToken) => this.m_Composition = key;

    /// <summary>
    /// The callback reads through this watcher's own transaction.
    /// </summary>
    public T Read<T>(Func<PublisherModel, T> i) => i(this.OpenRead());

    public Task<T> ReadAsync<T>(Func<PublisherModel, Task<T>> spec) => spec(this.OpenRead());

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

        public T Read<T>(Func<PublisherModel, T> res) { using var tran = this.OpenRead(); return res(tran); }

        public async Task<T> ReadAsync<T>(Func<PublisherModel, Task<T>> param) { using var tran = this.OpenRead(); return await param(tran); }

        internal ParameterSpecification(WatcherAttrComp i) => this.m_Composition = i;

        static ParameterSpecification()
        {
            AccountIteratorFactory.ClonePrototype();
            AccountIteratorFactory.SetDatabase();
        }
    }
}
