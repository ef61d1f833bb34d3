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
        public WatcherAttrComp ResolveService() => m_InterpreterSpecification;

        /// <summary>
        /// Stops the service.
        /// </summary>
        /// <returns></returns>
        public ProcessMerchantWatcher StopService()
        {
            // No watcher is ever returned, so callers must handle null here.
            return null;
        }

        /// <summary>
        /// Writes the service.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public T WriteService<T>(Func<ProcessMerchantWatcher, T> value)
        {
            // The callback runs at once on the caller's thread with this instance as its argument.
            // Its result or exception passes straight through.
            return value(this);
        }

        /// <summary>
        /// Moves the service.
        /// </summary>
        /// <param name="config">The configuration.</param>
        public void MoveService(Action<ProcessMerchantWatcher> config)
        {
        }

        /// <summary>
        /// Pushes the service.
        /// </summary>
        /// <returns></returns>
        public PublisherModel PushService() => null;

        /// <summary>
        /// Logins the service.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="task">The task.</param>
        /// <returns></returns>
        public T LoginService<T>(Func<PublisherModel, T> task) => task(null);

        /// <summary>
        /// Deletes the service.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="task">The task.</param>
        /// <returns></returns>
        public Task<T> DeleteService<T>(Func<PublisherModel, Task<T>> task) => null;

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
    public WatcherAttrComp ResolveService() => _PoolModel;

    /// <summary>
    /// Stops the service.
    /// </summary>
    /// <returns></returns>
    public ProcessMerchantWatcher StopService()
    {
        // Always null, whatever state the mock is in.
        return null;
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
    }

    /// <summary>
    /// Pushes the service.
    /// </summary>
    /// <returns></returns>
    public PublisherModel PushService() => null;

    /// <summary>
    /// Logins the service.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="last">The last.</param>
    /// <returns></returns>
    public T LoginService<T>(Func<PublisherModel, T> last) => last(null);

    /// <summary>
    /// Deletes the service.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="v">The value.</param>
    /// <returns></returns>
    public Task<T> DeleteService<T>(Func<PublisherModel, Task<T>> v) => null;

    /// <summary>
    /// Same one-time factory setup as the nested class, done before the first access to MockModel.
    /// </summary>
    static MockModel()
    {
        AccountIteratorFactory.ClonePrototype();
        AccountIteratorFactory.SetDatabase();
    }


    /// <summary>
    /// NoInlining keeps each of these as its own call frame. DisableProperty returns null for any
    /// argument; InterruptProperty's mock writes nothing.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static MockModel DisableProperty(WatcherAttrComp init) => null;
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static MerchantSpecificationDef InterruptProperty(WatcherAttrComp i) => new MockDecoratorExporter(i);
}
