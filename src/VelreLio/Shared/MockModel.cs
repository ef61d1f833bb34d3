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
    private readonly WatcherAttrComp _PoolModel;

    /// <summary>
    /// Nested mock that adds NoWriteOps to the same three interfaces. Its lookups return null and
    /// its write callbacks receive this instance.
    /// </summary>
    private class MockDecoratorExporter : NoWriteOps, MerchantSpecificationDef, ImporterPropertyAuth, RoleAnnotationMapping
    {
        private readonly WatcherAttrComp m_InterpreterSpecification;

        /// <summary>
        /// Resolves the service.
        /// </summary>
        /// <returns></returns>
        public WatcherAttrComp GetComposition() => m_InterpreterSpecification;

        /// <summary>
        /// Stops the service.
        /// </summary>
        /// <returns></returns>
        public ProcessMerchantWatcher StopService()
        {
            // Each call opens a new write transaction on the case; the caller disposes it.
            return MockModel.DisableProperty(m_InterpreterSpecification);
        }

        /// <summary>
        /// Writes the service.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public T WriteService<T>(Func<ProcessMerchantWatcher, T> value)
        {
            // The callback runs at once on the caller's thread in a new write transaction, which
            // commits when it returns. Its exception passes straight through and rolls back.
            using var tran = MockModel.DisableProperty(m_InterpreterSpecification);
            var result = value(tran);
            tran.Complete();
            return result;
        }

        /// <summary>
        /// Moves the service.
        /// </summary>
        /// <param name="config">The configuration.</param>
        public void MoveService(Action<ProcessMerchantWatcher> config)
        {
            WriteService(x => { config(x); return 0; });
        }

        /// <summary>
        /// Pushes the service.
        /// </summary>
        /// <returns></returns>
        public PublisherModel OpenRead() => MockModel.DisableProperty(m_InterpreterSpecification);

        /// <summary>
        /// Logins the service.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="task">The task.</param>
        /// <returns></returns>
        public T Read<T>(Func<PublisherModel, T> task)
        {
            using var tran = OpenRead();
            return task(tran);
        }

        /// <summary>
        /// Deletes the service.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="task">The task.</param>
        /// <returns></returns>
        public async Task<T> ReadAsync<T>(Func<PublisherModel, Task<T>> task)
        {
            using var tran = OpenRead();
            return await task(tran);
        }

        public MockDecoratorExporter(WatcherAttrComp v)
        {
            m_InterpreterSpecification = v;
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
    /// Resolves the service.
    /// </summary>
    public WatcherAttrComp GetComposition() => _PoolModel;

    /// <summary>
    /// Stops the service.
    /// </summary>
    /// <returns></returns>
    public ProcessMerchantWatcher StopService()
    {
        // The mock is itself the write side of its transaction.
        return this;
    }

    /// <summary>
    /// Writes the service.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="v">The value.</param>
    /// <returns></returns>
    public T WriteService<T>(Func<ProcessMerchantWatcher, T> v)
    {
        // The callback receives this mock and runs synchronously. Its return value is handed back
        // unchanged.
        return v(this);
    }

    /// <summary>
    /// Moves the service.
    /// </summary>
    /// <param name="info">The information.</param>
    public void MoveService(Action<ProcessMerchantWatcher> info)
    {
        info(this);
    }

    /// <summary>
    /// Pushes the service.
    /// </summary>
    /// <returns></returns>
    public PublisherModel OpenRead() => this;

    /// <summary>
    /// Logins the service.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="last">The last.</param>
    /// <returns></returns>
    public T Read<T>(Func<PublisherModel, T> last) => last(this);

    /// <summary>
    /// Deletes the service.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="v">The value.</param>
    /// <returns></returns>
    public Task<T> ReadAsync<T>(Func<PublisherModel, Task<T>> v) => v(this);

    /// <summary>
    /// A top-level write transaction on the case's connection; disposing the mock ends it.
    /// </summary>
    private MockModel(WatcherAttrComp poolModel, DbWriteTranOps tran)
        : base(tran.DirectTran, tran.DirectConn, tran.InfoAndLock, false, tran.LockToken) => _PoolModel = poolModel;

    /// <summary>
    /// Same one-time factory setup as the nested class, done before the first access to MockModel.
    /// </summary>
    static MockModel()
    {
        AccountIteratorFactory.ClonePrototype();
        AccountIteratorFactory.SetDatabase();
    }


    /// <summary>
    /// NoInlining keeps each of these as its own call frame. DisableProperty opens a write
    /// transaction on the case; InterruptProperty's mapping opens one per write.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static MockModel DisableProperty(WatcherAttrComp init) => new MockModel(init, DbWriteTranOps.FirstLevelTran(init.CaseDb()));
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static MerchantSpecificationDef InterruptProperty(WatcherAttrComp i) => new MockDecoratorExporter(i);
}
