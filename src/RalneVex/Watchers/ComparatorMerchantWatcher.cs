using RalneVex.Authentication;
using RalneVex.Composer;
using RalneVex.Maps;
using GeneralDatabaseShared;
using VelreLio.Factories;
using VelreLio.Resolver;

namespace RalneVex.Watchers;

internal partial class ComparatorMerchantWatcher : DbReadTranOps, PublisherModel, IDbReadTranOps, IDbReadOps, IDisposable, RoleAnnotationMapping, ImporterPropertyAuth
{
    private readonly WatcherAttrComp m_CandidateModel;

    /// <summary>
    /// Returns a small ParameterSpecification that holds only the settings, not a full watcher.
    /// </summary>
    internal static RoleAnnotationMapping RunProperty(WatcherAttrComp value) => new ComparatorMerchantWatcher.ParameterSpecification(value);

    public WatcherAttrComp GetComposition() => this.m_CandidateModel;

    /// <summary>
    /// A read transaction over the case that init resolves.
    /// </summary>
    internal static PublisherModel ViewProperty(ProcessMerchantWatcher init) => new ComparatorMerchantWatcher.ParameterSpecification(init.GetComposition()).PushService();

    /// <summary>
    /// The watcher is itself a read transaction on the case, so it reads for its callers.
    /// </summary>
    public PublisherModel PushService() => this;

    internal static ComparatorMerchantWatcher ReadProperty(WatcherAttrComp key) => new ComparatorMerchantWatcher(key);

    /// <summary>
    /// A top-level read transaction on the case's connection; disposing the watcher ends it.
    /// </summary>
    internal ComparatorMerchantWatcher(WatcherAttrComp key) : this(key, key.ReadAnnotation().GetReader()) { }

    private ComparatorMerchantWatcher(WatcherAttrComp key, IDbReadOps reader)
        : base(reader.DirectTran, reader.DirectConn, reader.ConnectionInitiator, false, reader.LockToken) => this.m_CandidateModel = key;

    /// <summary>
    /// The callback reads through this watcher's own transaction.
    /// </summary>
    public T LoginService<T>(Func<PublisherModel, T> i) => i(this.PushService());

    public Task<T> DeleteService<T>(Func<PublisherModel, Task<T>> spec) => spec(this.PushService());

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
        private readonly WatcherAttrComp m_TokenSpecification;

        public WatcherAttrComp GetComposition() => this.m_TokenSpecification;

        /// <summary>
        /// Each call opens a new read transaction on the case; LoginService and DeleteService end it.
        /// </summary>
        public PublisherModel PushService() => new ComparatorMerchantWatcher(this.m_TokenSpecification);

        public T LoginService<T>(Func<PublisherModel, T> res) { using var tran = this.PushService(); return res(tran); }

        public async Task<T> DeleteService<T>(Func<PublisherModel, Task<T>> param) { using var tran = this.PushService(); return await param(tran); }

        internal ParameterSpecification(WatcherAttrComp i) => this.m_TokenSpecification = i;

        static ParameterSpecification()
        {
            AccountIteratorFactory.ClonePrototype();
            AccountIteratorFactory.SetDatabase();
        }
    }
}
