/*
 * Gathers, per case, the database handles that file-record code works through: a read mapping and
 * a write mapping built around this instance, the case's pooled connection, its id sequences, an
 * internal-settings store on that connection, and the case and session ids. The readonly fields
 * are set once in the constructor and exposed afterwards through accessor methods and properties.
 * The transaction helpers take a mapping as an argument and pass the callback straight to it.
 * Which transaction is used therefore depends on the mapping the caller hands in, not on the
 * fields held here.
 */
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
    internal class WatcherAttrComp
    {
        private readonly RoleAnnotationMapping _ReadMapping;
        private readonly MerchantSpecificationDef _WriteMapping;
        private readonly DbConnInfoAndLock m_CaseDb;
        private readonly StructMerchantDic _Sequences;
        private readonly InternalSettingDbOps<InternalPrimitiveTypeE> m_InternalSettings;
        private readonly long m_CaseId;
        private readonly Guid m_SessionId;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static WatcherAttrComp()
        {
            // The static constructor runs these two calls once, in this order, before any instance
            // or static member of the class is used.
            AccountIteratorFactory.ClonePrototype();
            AccountIteratorFactory.SetDatabase();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal RoleAnnotationMapping ReadMapping()
        {
            return _ReadMapping;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal MerchantSpecificationDef WriteMapping()
        {
            return _WriteMapping;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal DbConnInfoAndLock CaseDb()
        {
            return m_CaseDb;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal StructMerchantDic Sequences()
        {
            return _Sequences;
        }


        internal InternalSettingDbOps<InternalPrimitiveTypeE> InternalSettings
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_InternalSettings; }
        }


        internal long CaseId
        { 
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_CaseId; }
        }

        // What the case's new file records take: the acquiring action, the customer, the priority,
        // and the folder whose name is overridden.
        internal long AcqActionId { get; init; }
        internal string? CustAbbrev { get; init; }
        internal int Priority { get; init; }
        internal string? OverriddenDirPath { get; init; }
        internal string? OverriddenDirName { get; init; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Guid SessionId()
        {
            return m_SessionId;
        }

        /// <summary>
        /// The constructor's argument order matches the field order below. caseId feeds both
        /// m_CaseDb and m_CaseId.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal WatcherAttrComp(long caseId, Guid sessionId, bool forcec = true, bool excludeasset2 = true, DateTimeOffset? first3 = null)
        {
            // These two constructors receive this before m_CaseId and m_SessionId are assigned.
            // Reading those fields during their construction gives the defaults, not caseId and
            // sessionId.
            _ReadMapping = ComparatorMerchantWatcher.CreateReadMapping(this);
            _WriteMapping = MockModel.NewMapping(this);
            // The connection is looked up in a shared pool by the case id as text, together with a
            // fixed label.
            m_CaseDb = StaticConnInfoAndLockPool.Get(caseId.ToString(), "CasePack View Data Directory");
            // This must follow the line above because it reads m_CaseDb. Passing the GetReader
            // method group lets the sequence store open read transactions on the case connection.
            _Sequences = StructMerchantDic.Load(caseId, m_CaseDb.GetReader);

            // This also relies on m_CaseDb being set first, since the settings store works on the
            // same case connection.
            m_InternalSettings =
                new InternalSettingDbOps<InternalPrimitiveTypeE>(m_CaseDb);
            m_CaseId = caseId;
            m_SessionId = sessionId;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal long NextId(DbCaseSequenceTable table)
        {
            // Ids come from the sequences loaded for this case at construction, so they are kept
            // per case and per table.
            return _Sequences.NextId(table);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal DbIdSequenceRangeIdRetriever NextIds(DbCaseSequenceTable table, int count)
        {
            // This returns a retriever over a block of count ids for the table instead of a single
            // id.
            return _Sequences.NextIds(table, count);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal string DeletionCondition(InvocationModel filter)
        {
            // In the CaseFiles WHERE clauses built by ResolverModelExpression, the returned text
            // is placed directly before another condition. It must therefore end where a further
            // condition can follow.
            return FactoryModel.DeletionCondition(filter);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ProcessMerchantWatcher OpenWrite(MerchantSpecificationDef mapping)
        {
            // This uses the mapping passed in, which need not be this instance's WriteMapping.
            return mapping.BeginWriteTran();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PublisherModel OpenRead(RoleAnnotationMapping mapping)
        {
            return mapping.OpenRead();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public T Write<T>(MerchantSpecificationDef mapping, Func<ProcessMerchantWatcher, T> write)
        {
            // InWriteTran returns whatever write returns; Execute below does the same for
            // callbacks that have no result.
            return mapping.InWriteTran(write);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Execute(MerchantSpecificationDef mapping, Action<ProcessMerchantWatcher> write)
        {
            mapping.DoInWriteTran(write);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public T Read<T>(RoleAnnotationMapping mapping, Func<PublisherModel, T> read)
        {
            return mapping.Read(read);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Task<T> ReadAsync<T>(RoleAnnotationMapping mapping, Func<PublisherModel, Task<T>> read)
        {
            // The returned task is the mapping's own, and nothing here awaits it.
            return mapping.ReadAsync(read);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private IDbReadTranOps GetReader()
        {
            // Opens a read transaction on the case connection.
            return m_CaseDb.GetReader();
        }
    }
}
