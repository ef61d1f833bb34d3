#region

using System.Threading.Tasks;
using RalneVex.Authentication;
using VelreLio.Resolver;

#endregion

namespace RalneVex.Maps
{
    /// <summary>
    /// IDisposable appears here and again through IDbReadOps, which already extends it. C# allows
    /// the repeat and it adds no members.
    /// </summary>
    internal interface RoleAnnotationMapping : ImporterPropertyAuth, GeneralDatabaseShared.IDbReadOps, System.IDisposable
    {
        PublisherModel OpenRead();

        /// <summary>
        /// The callback receives a PublisherModel, and its result type T becomes this method's
        /// return type.
        /// </summary>
        T Read<T>(System.Func<PublisherModel, T> res);

        /// <summary>
        /// Same shape as Read, but the callback returns Task&lt;T&gt;, so the result must
        /// be awaited.
        /// </summary>
        Task<T> ReadAsync<T>(System.Func<PublisherModel, Task<T>> asset);

        /// <summary>
        /// Read under the name its queries are labelled with.
        /// </summary>
        T ReadLabelled<T>(System.Func<PublisherModel, T> res, string name) => Read(res);

        /// <summary>
        /// The composition this mapping belongs to, as GetComposition gives it.
        /// </summary>
        RalneVex.Composer.WatcherAttrComp Context => GetComposition();
    }
}
