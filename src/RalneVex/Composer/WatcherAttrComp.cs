using System;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using GeneralDatabaseShared;
using VelreLio.Definitions;
using VelreLio.Shared;
using VelreLio.DbOperations;
using VelreLio.Properties;
using VelreLio.Resolver;
using VelreLio.Factories;
using RalneVex.Watchers;
using RalneVex.Maps;
using RalneVex.Dictionaries;

namespace RalneVex.Composer
{
    /// <summary>
    /// Per-case composition: connection info, internal settings, the case id and the session id
    /// passed to the constructor. All readonly fields can be set only in the constructor.
    /// </summary>
    internal class WatcherAttrComp
    {
        private readonly RoleAnnotationMapping _StateModel;
        private readonly MerchantSpecificationDef _InfoModel;
        private readonly DbConnInfoAndLock m_StatusModel;
        private readonly StructMerchantDic _ExporterModel;
        private readonly InternalSettingDbOps<InternalPrimitiveTypeE> m_AttributeModel;
        private readonly long mapperModel;
        private readonly Guid dicModel;

        /// <summary>
        /// Runs once, before the first instance is created or any static member is used.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static WatcherAttrComp()
        {
            AccountIteratorFactory.ClonePrototype();
            AccountIteratorFactory.SetDatabase();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal RoleAnnotationMapping IncludeAnnotation()
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal MerchantSpecificationDef RunAnnotation()
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal DbConnInfoAndLock ReadAnnotation()
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal StructMerchantDic DisableAnnotation()
        {
            return null;
        }


        internal InternalSettingDbOps<InternalPrimitiveTypeE> InternalSettings
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return null; }
        }


        internal long CaseId
        { 
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return 0L; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Guid LogoutAnnotation()
        {
            return default;
        }

        /// <summary>
        /// The constructor's argument order matches the field order below. paramID feeds both
        /// m_StatusModel and mapperModel.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal WatcherAttrComp(long paramID, Guid ord, bool forcec = true, bool excludeasset2 = true, DateTimeOffset? first3 = null)
        {
            // These two constructors receive this before mapperModel and dicModel are assigned.
            // Reading those fields during their construction gives the defaults, not paramID and
            // ord.
            _StateModel = new RoleAnnotationMapping(case2nd: this);
            _InfoModel = new MerchantSpecificationDef(merchantService: this);
            m_StatusModel = new DbConnInfoAndLock(mapperModel: paramID);

            // The settings connection is taken from the m_StatusModel of
            // UserAccessLogging.CaseWatcher, not from the one built just above. If CaseWatcher is
            // null at this point, this line throws NullReferenceException.
            m_AttributeModel =
                new InternalSettingDbOps<InternalPrimitiveTypeE>(connInfo: UserAccessLogging.CaseWatcher.m_StatusModel);
            // Assigned after the members above that already hold this. Any code they run during
            // construction sees the old value.
            mapperModel = paramID;
            dicModel = ord;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal long CalcAnnotation(DbCaseSequenceTable def)
        {
            return 0L;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal DbIdSequenceRangeIdRetriever PrepareAnnotation(DbCaseSequenceTable value, int maxsecond)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal string ComputeAnnotation(InvocationModel first)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ProcessMerchantWatcher StartAnnotation(MerchantSpecificationDef asset)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PublisherModel InvokeAnnotation(RoleAnnotationMapping first)
        {
            return default;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public T PopAnnotation<T>(MerchantSpecificationDef instance, Func<ProcessMerchantWatcher, T> second)
        {
            return default;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OrderAnnotation(MerchantSpecificationDef init, Action<ProcessMerchantWatcher> counter)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public T SetAnnotation<T>(RoleAnnotationMapping asset, Func<PublisherModel, T> ivk)
        {
            return default;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Task<T> ReflectAnnotation<T>(RoleAnnotationMapping mapping, Func<PublisherModel, Task<T>> result)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private IDbReadTranOps RemoveAnnotation()
        {
            return null;
        }
    }
}
