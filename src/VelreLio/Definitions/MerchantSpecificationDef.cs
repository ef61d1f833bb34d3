using System;
using RalneVex.Authentication;
using RalneVex.Maps;
using RalneVex.Watchers;
using GeneralDatabaseShared;

namespace VelreLio.Definitions
{
    /// <summary>
    /// IDbReadOps, IDisposable and ImporterPropertyAuth are already inherited through IDbWriteOps
    /// and RoleAnnotationMapping. Listing them again adds no members.
    /// </summary>
    internal interface MerchantSpecificationDef : IDbWriteOps, IDbReadOps, IDisposable, RoleAnnotationMapping,
        ImporterPropertyAuth
    {
        ProcessMerchantWatcher BeginWriteTran();
        /// <summary>
        /// The callback's result type T becomes the return type. DoInWriteTran takes an Action and so
        /// returns nothing.
        /// </summary>
        T InWriteTran<T>(Func<ProcessMerchantWatcher, T> work);
        void DoInWriteTran(Action<ProcessMerchantWatcher> work);
    }
}
