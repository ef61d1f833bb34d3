using System.Collections.Concurrent;
using RalneVex.Watchers;
using RalneVex.Composer;
using RalneVex.Maps;
using RalneVex.Authentication;
using VelreLio.Resolver;
using VelreLio.Expressions;
using VelreLio.Definitions;

namespace VelreLio.Shared;

using System;
using System.Data.Common;
using System.Threading.Tasks;
using Factories;
using GeneralDatabaseShared;

/// <summary>
/// Mocks (replaces) some database related methods,
/// so that a test can pretend to receive and modify data of the database.
/// </summary>
internal class MockModel : DbWriteTranOps, ProcessMerchantWatcher, MerchantSpecificationDef, ImporterPropertyAuth, RoleAnnotationMapping
{
    private readonly WatcherAttrComp m_Case;

    /// <summary>
    /// Nested mock that adds NoWriteOps to the same three interfaces. Its lookups return null and
    /// its write callbacks receive this instance.
    /// </summary>
    private class MockDecoratorExporter : NoWriteOps, MerchantSpecificationDef, ImporterPropertyAuth, RoleAnnotationMapping
    {
        private readonly WatcherAttrComp m_Case;

        /// <summary>
        /// The case composition this mapping works on.
        /// </summary>
        /// <returns></returns>
        public WatcherAttrComp GetComposition() => m_Case;

        /// <summary>
        /// Opens a write transaction on the case.
        /// </summary>
        /// <returns></returns>
        public ProcessMerchantWatcher BeginWriteTran()
        {
            // Each call opens a new write transaction on the case; the caller disposes it.
            return MockModel.OpenWriteTran(m_Case);
        }

        /// <summary>
        /// Runs the callback in a write transaction.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="work">The callback.</param>
        /// <returns></returns>
        public T InWriteTran<T>(Func<ProcessMerchantWatcher, T> work)
        {
            // The callback runs at once on the caller's thread in a new write transaction, which
            // commits when it returns. Its exception passes straight through and rolls back.
            using var tran = MockModel.OpenWriteTran(m_Case);
            var result = work(tran);
            tran.Complete();
            return result;
        }

        /// <summary>
        /// Runs the action in a write transaction.
        /// </summary>
        /// <param name="work">The callback.</param>
        public void DoInWriteTran(Action<ProcessMerchantWatcher> work)
        {
            InWriteTran(x => { work(x); return 0; });
        }

        /// <summary>
        /// A transaction to read the case through.
        /// </summary>
        /// <returns></returns>
        public PublisherModel OpenRead() => MockModel.OpenWriteTran(m_Case);

        /// <summary>
        /// Runs the callback on a read transaction.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="task">The callback.</param>
        /// <returns></returns>
        public T Read<T>(Func<PublisherModel, T> task)
        {
            using var tran = OpenRead();
            return task(tran);
        }

        /// <summary>
        /// Runs the asynchronous callback on a read transaction.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="task">The callback.</param>
        /// <returns></returns>
        public async Task<T> ReadAsync<T>(Func<PublisherModel, Task<T>> task)
        {
            using var tran = OpenRead();
            return await task(tran);
        }

        public MockDecoratorExporter(WatcherAttrComp caseComp)
        {
            m_Case = caseComp;
        }

        /// <summary>
        /// Runs once, before the first instance is created or a static member is used.
        /// </summary>
        static MockDecoratorExporter()
        {
            // ClonePrototype runs before SetDatabase, in the same order as every static
            // constructor in these files.
            AccountIteratorFactory.ClonePrototype();
            AccountIteratorFactory.SetDatabase();
        }
    }

    /// <summary>
    /// The case composition this mapping works on.
    /// </summary>
    public WatcherAttrComp GetComposition() => m_Case;

    /// <summary>
    /// Opens a write transaction on the case.
    /// </summary>
    /// <returns></returns>
    public ProcessMerchantWatcher BeginWriteTran()
    {
        // The mock is itself the write side of its transaction.
        return this;
    }

    /// <summary>
    /// Runs the callback in a write transaction.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="work">The callback.</param>
    /// <returns></returns>
    public T InWriteTran<T>(Func<ProcessMerchantWatcher, T> work)
    {
        // The callback receives this mock and runs synchronously. Its return value is handed back
        // unchanged.
        return work(this);
    }

    /// <summary>
    /// Runs the action in a write transaction.
    /// </summary>
    /// <param name="work">The callback.</param>
    public void DoInWriteTran(Action<ProcessMerchantWatcher> work)
    {
        work(this);
    }

    /// <summary>
    /// A transaction to read the case through.
    /// </summary>
    /// <returns></returns>
    public PublisherModel OpenRead() => this;

    /// <summary>
    /// Runs the callback on a read transaction.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="work">The callback.</param>
    /// <returns></returns>
    public T Read<T>(Func<PublisherModel, T> work) => work(this);

    /// <summary>
    /// Runs the asynchronous callback on a read transaction.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="work">The callback.</param>
    /// <returns></returns>
    public Task<T> ReadAsync<T>(Func<PublisherModel, Task<T>> work) => work(this);

    /// <summary>
    /// A top-level write transaction on the case's connection; disposing the mock ends it.
    /// </summary>
    private MockModel(WatcherAttrComp poolModel, DbWriteTranOps tran)
        : base(tran.DirectTran, tran.DirectConn, tran.InfoAndLock, false, tran.LockToken) => m_Case = poolModel;

    /// <summary>
    /// Same one-time factory setup as the nested class, done before the first access to MockModel.
    /// </summary>
    static MockModel()
    {
        AccountIteratorFactory.ClonePrototype();
        AccountIteratorFactory.SetDatabase();
    }


    /// <summary>
    /// NoInlining keeps each of these as its own call frame. OpenWriteTran opens a write
    /// transaction on the case; NewMapping's mapping opens one per write.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static MockModel OpenWriteTran(WatcherAttrComp caseComp) => new MockModel(caseComp, DbWriteTranOps.FirstLevelTran(caseComp.CaseDb()));
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static MerchantSpecificationDef NewMapping(WatcherAttrComp caseComp) => new MockDecoratorExporter(caseComp);
}
