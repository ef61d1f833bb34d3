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
using RalneVex.Mappers;
using RalneVex.Utilities;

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
            return _StateModel;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal MerchantSpecificationDef RunAnnotation()
        {
            return _InfoModel;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal DbConnInfoAndLock ReadAnnotation()
        {
            return m_StatusModel;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal StructMerchantDic DisableAnnotation()
        {
            return _ExporterModel;
        }


        internal InternalSettingDbOps<InternalPrimitiveTypeE> InternalSettings
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_AttributeModel; }
        }


        internal long CaseId
        { 
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return mapperModel; }
        }

        // What the case's new file records take: the acquiring action, the customer, the priority,
        // and the folder whose name is overridden.
        internal long AcqActionId { get; init; }
        internal string? CustAbbrev { get; init; }
        internal int Priority { get; init; }
        internal string? OverriddenDirPath { get; init; }
        internal string? OverriddenDirName { get; init; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Guid LogoutAnnotation()
        {
            return dicModel;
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
            _StateModel = ComparatorMerchantWatcher.RunProperty(this);
            _InfoModel = MockModel.NewMapping(this);
            m_StatusModel = StaticConnInfoAndLockPool.SeekProperty(paramID.ToString(), "CasePack View Data Directory");
            _ExporterModel = StructMerchantDic.PopProperty(paramID, m_StatusModel.GetReader);

            m_AttributeModel =
                new InternalSettingDbOps<InternalPrimitiveTypeE>(m_StatusModel);
            // Assigned after the members above that already hold this. Any code they run during
            // construction sees the old value.
            mapperModel = paramID;
            dicModel = ord;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal long CalcAnnotation(DbCaseSequenceTable def)
        {
            return _ExporterModel.OrderProperty(def);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal DbIdSequenceRangeIdRetriever PrepareAnnotation(DbCaseSequenceTable value, int maxsecond)
        {
            return _ExporterModel.SetProperty(value, maxsecond);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal string ComputeAnnotation(InvocationModel first)
        {
            return FactoryModel.RemoveProperty(first);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ProcessMerchantWatcher StartAnnotation(MerchantSpecificationDef asset)
        {
            return asset.BeginWriteTran();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PublisherModel InvokeAnnotation(RoleAnnotationMapping first)
        {
            return first.PushService();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public T PopAnnotation<T>(MerchantSpecificationDef instance, Func<ProcessMerchantWatcher, T> second)
        {
            return instance.InWriteTran(second);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OrderAnnotation(MerchantSpecificationDef init, Action<ProcessMerchantWatcher> counter)
        {
            init.DoInWriteTran(counter);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public T SetAnnotation<T>(RoleAnnotationMapping asset, Func<PublisherModel, T> ivk)
        {
            return asset.LoginService(ivk);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Task<T> ReflectAnnotation<T>(RoleAnnotationMapping mapping, Func<PublisherModel, Task<T>> result)
        {
            return mapping.DeleteService(result);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private IDbReadTranOps RemoveAnnotation()
        {
            return m_StatusModel.GetReader();
        }
    }
}
