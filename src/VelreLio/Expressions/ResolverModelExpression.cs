/*
 * Reads and writes the CaseFiles table of a case through mappings passed in by the caller. An
 * insert takes its id from the case's CaseFiles sequence, a delete only sets DeletionActionId, and
 * an update writes one column per requested field, each write going through the caller's write
 * mapping. A read builds its WHERE clause from the filter's deletion-condition fragment followed
 * by one further condition. ToModel then turns each returned row back into a CaseFileDbModel,
 * undoing the text and integer encodings that InsertRecord applies. InsertFile can also queue the
 * new file in the asset pipelines, which live in a separate store with its own id sequence.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using VelreLio.Definitions;
using VelreLio.Resolver;
using RalneVex.Maps;
using RalneVex.Watchers;
using RalneVex.Dictionaries;
using RalneVex.Authentication;
using GeneralDatabaseShared;
using VelreLio.DbOperations;
using VelreLio.Factories;
using VelreLio.Models;
using VelreLio.Shared;
using RalneVex.Mappers;
using RalneVex.Polices;

namespace VelreLio.Expressions
{
    internal static class ResolverModelExpression
    {
        private static readonly string[] callbackModel;

        private static readonly string m_PrinterModel;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static ResolverModelExpression()
        {
            // These run once, before first use of the class, and all four setup calls come before
            // the strings are built.
            AccountIteratorFactory.ClonePrototype();
            AccountIteratorFactory.SetDatabase();
            AccountIteratorFactory.CalculateDatabase();
            InitializerSpecificationResolver.OrderTemplate();
            // unchecked lets the constant integer expressions, such as the subtraction in the
            // eighteenth entry, wrap around instead of being rejected at compile time. Each result
            // is handed to InterruptDatabase to produce one array entry.
            callbackModel = unchecked(new string[]
            {
                AccountIteratorFactory.InterruptDatabase(-(-1527011254) ^ 1526996798),
                AccountIteratorFactory.InterruptDatabase(296704997 ^ 1454838191 ^ 1192756384),
                AccountIteratorFactory.InterruptDatabase(1799465767 - 1675685153 ^ 123793664),
                AccountIteratorFactory.InterruptDatabase(497348677 ^ 497336175),
                AccountIteratorFactory.InterruptDatabase(2102860848 ^ 2102874998),
                AccountIteratorFactory.InterruptDatabase(-400443788 ^ -400426726),
                AccountIteratorFactory.InterruptDatabase(~1487604653 ^ -1487619108),
                AccountIteratorFactory.InterruptDatabase(2043072712 ^ 2043057642),
                AccountIteratorFactory.InterruptDatabase(-255354115 ^ -255339177),
                AccountIteratorFactory.InterruptDatabase(-406418981 ^ -406403481),
                AccountIteratorFactory.InterruptDatabase(212722249 ^ 988800654 ^ 910308417),
                AccountIteratorFactory.InterruptDatabase(-1666686970 ^ -1666699310),
                AccountIteratorFactory.InterruptDatabase(649501481 ^ 649516251),
                AccountIteratorFactory.InterruptDatabase(-1062831691 + 1991198404 ^ 928354431),
                AccountIteratorFactory.InterruptDatabase(1817091081 ^ 1817103409),
                AccountIteratorFactory.InterruptDatabase(851607422 ^ 851586852),
                AccountIteratorFactory.InterruptDatabase(~-1325243363 ^ 1325258520),
                AccountIteratorFactory.InterruptDatabase(-1320786370 - 1337692625 ^ 1636473543),
                AccountIteratorFactory.InterruptDatabase(1519813127 ^ 1519832809)
            });
            // This value is built from one more InterruptDatabase result together with the whole
            // callbackModel array, so it must come after that array is filled.
            m_PrinterModel = ProccesorMethod.DisableSetter(AccountIteratorFactory.InterruptDatabase(296704997 ^ 1454838191 ^ 1192755570), callbackModel, ProccesorMethod.CompareContainer);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DeleteFile(MerchantSpecificationDef parentTran, CaseFileDbModel model, long deleteFilesActionId)
        {
            // The record stays; the action that removed it marks it deleted.
            parentTran.DoInWriteTran(tran => tran.Execute(new DbSqlText("UPDATE CaseFiles SET DeletionActionId = @deleteFilesActionId WHERE Id = @Id", new { deleteFilesActionId, model.Id })));
            // The model is updated only after the write returns, so it mirrors the row. If the
            // update throws, the model keeps its old value.
            model.DeletionActionId = deleteFilesActionId;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InsertFile(MerchantSpecificationDef parentTran,
                                                  CaseFileDbModel model,
                                                  CollectionReponse action,
                                                  UserLoginOptionType options,
                                                  out AssetPipelineDbModel visPipeline)
        {
            // The file is recorded under the action that brought it in. With QueuePipelines it is
            // also queued at the first stage of the asset pipelines; else visPipeline is null.
            model.CreationActionId = action.Id;
            // InsertRecord assigns model.Id, which the pipeline built below needs as its file id.
            // CreationActionId is set just before this call so that it is part of the insert.
            InsertRecord(parentTran, model, options);
            // An out parameter must be assigned before the early return below.
            visPipeline = null;
            if (options != UserLoginOptionType.QueuePipelines)
                return;
            var now = DateTimeOffset.UtcNow;
            // All three timestamps share one instant. The context pairs the case id from the
            // parent mapping's composition with the new file id.
            var pipeline = new AssetPipelineDbModel(new RalneVex.Polices.Context(parentTran.GetComposition().CaseId, model.Id)) { StageNum = default, AddedAt = now, LatestUpdate = now, NextAttempt = now };
            var store = ManagerSpecificationDef.Instance;
            // The pipeline id comes from the pipelines store's own sequence, not from the case's
            // sequences.
            pipeline.Id = store.NextId(DbPipelinesSequenceTable.AssetPipelines);
            // This runs in a write transaction of that store, not in parentTran. StageNum is
            // written as text and ExpectedAttempts as null.
            store.DoInWriteTran(store.NoWriteOps, tran => tran.Execute(new DbSqlText(
                "INSERT INTO AssetPipelines (Id, " + pipeline.InsertColumns() + ") VALUES (:Id, " + pipeline.InsertValues() + ")",
                new { pipeline.Id, pipeline.CaseId, pipeline.FileId, StageNum = pipeline.StageNum.ToString(), pipeline.AddedAt, pipeline.LatestUpdate, pipeline.NextAttempt,
                    ExpectedAttempts = (long?)null, pipeline.FirstFailureMsg, pipeline.FirstFailureTime, pipeline.LatestFailureMsg, pipeline.LatestFailureTime })));
            // visPipeline is assigned only after the insert returns, so a caller sees a pipeline
            // only once it has been written.
            visPipeline = pipeline;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InsertRecord(MerchantSpecificationDef parentTran,
                                            CaseFileDbModel model,
                                            UserLoginOptionType options)
        {
            // Inserts the record under the next CaseFiles id of the case.
            model.Id = parentTran.GetComposition().NextId(DbCaseSequenceTable.CaseFiles);
            // Guids are stored as text, and a null pack uuid stays null. The two enums are stored
            // as integers, and Info as JSON text or null. ToModel relies on exactly these
            // encodings when reading a row back.
            parentTran.DoInWriteTran(tran => tran.Execute(new DbSqlText(
                "INSERT INTO CaseFiles (Id, LatestPackId, OriginalPackUuid, OriginalUuid, OriginalCustAbbrev, ParentFolderId, ParentFileId, Priority, FsoType, FileOrigin, FileExtension, FileSize, LocalPath, CreationTime, CreationActionId, DeletionActionId, Info) " +
                "VALUES (@Id, @LatestPackId, @OriginalPackUuid, @OriginalUuid, @OriginalCustAbbrev, @ParentFolderId, @ParentFileId, @Priority, @FsoType, @FileOrigin, @FileExtension, @FileSize, @LocalPath, @CreationTime, @CreationActionId, @DeletionActionId, @Info)",
                new { model.Id, model.LatestPackId, OriginalPackUuid = model.OriginalPackUuid?.ToString(), OriginalUuid = model.OriginalUuid.ToString(), model.OriginalCustAbbrev, model.ParentFolderId, model.ParentFileId, model.Priority,
                    FsoType = (int)model.FsoType, FileOrigin = (int)model.FileOrigin, model.FileExtension, model.FileSize, model.LocalPath, model.CreationTime, model.CreationActionId, model.DeletionActionId,
                    Info = model.Info == null ? null : System.Text.Json.JsonSerializer.Serialize(model.Info) })));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void Update(MerchantSpecificationDef parentTran,
                                CaseFileDbModel model,
                                IEnumerable<ThreadAccess> fields, UserLoginOptionType licenseCheck)
        {
            // Writes back the named columns only: Filename is the record's LocalPath.
            foreach (var field in fields)
            {
                // Priority writes the Priority column and any other field writes LocalPath. Each
                // field is its own statement in its own DoInWriteTran call, so an empty list
                // writes nothing and a repeated field writes twice. For example, Priority followed
                // by any other field gives two UPDATEs of the same row.
                var sql = field == ThreadAccess.Priority ? "UPDATE CaseFiles SET Priority = @Priority WHERE Id = @Id" : "UPDATE CaseFiles SET LocalPath = @LocalPath WHERE Id = @Id";
                // The parameter object carries all three values, and each statement reads only the
                // ones it names.
                parentTran.DoInWriteTran(tran => tran.Execute(new DbSqlText(sql, new { model.Priority, model.LocalPath, model.Id })));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static DbSqlText SelectFilesSql(InvocationModel filter)
        {
            // The literal 1 completes the WHERE clause after the filter's fragment, so this query
            // adds no condition of its own. It returns every row the fragment lets through,
            // ordered by id.
            return new DbSqlText("SELECT * FROM CaseFiles WHERE " + FactoryModel.DeletionCondition(filter) + " 1 ORDER BY Id");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static IReadOnlyList<CaseFileDbModel> ReadFiles(RoleAnnotationMapping files,
                                                                                InvocationModel filter)
        {
            // ToList runs inside the read callback, so all rows are turned into models before Read
            // returns.
            return files.Read(tran => tran.Query(SelectFilesSql(filter)).Select(ToModel).ToList());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static async Task<IReadOnlyList<CaseFileDbModel>> ReadFilesAsync(RoleAnnotationMapping files,
                                                                                                      InvocationModel filter)
        {
            // The cast gives the lambda the task type that ReadAsync must return.
            return await files.ReadAsync(async tran => (IReadOnlyList<CaseFileDbModel>)(await tran.QueryAsync(SelectFilesSql(filter))).Select(ToModel).ToList());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static CaseFileDbModel ReadFile(RoleAnnotationMapping files,
                                                          long pred_High,
                                                          InvocationModel filter)
        {
            // The record is looked up by id but still under the filter's deletion condition, so a
            // record the filter excludes reads as absent.
            var row = files.Read(tran => tran.QueryFirstOrDefault(new DbSqlText("SELECT * FROM CaseFiles WHERE " + FactoryModel.DeletionCondition(filter) + " Id = @pred_High", new { pred_High })));
            // Returns null when no row matches.
            return row == null ? null : ToModel(row);
        }

        /// <summary>
        /// Paths come back in id order, and only for records that the filter lets through.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static IReadOnlyList<string> ReadPathsInFolder(RoleAnnotationMapping files,
                                                              long previouscounter,
                                                              InvocationModel filter)
        {
            // The paths of the records in the folder given.
            return files.Read(tran => tran.Query<string>(new DbSqlText("SELECT LocalPath FROM CaseFiles WHERE " + FactoryModel.DeletionCondition(filter) + " ParentFolderId = @previouscounter ORDER BY Id", new { previouscounter })));
        }

        /// <summary>
        /// No filter is applied here; only records with no DeletionActionId count. IS is used
        /// rather than = so that a null helper matches rows whose ParentFolderId is null, which =
        /// would not do. With several matches, the first row returned wins.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static long? FindFileId(RoleAnnotationMapping files,
                                                 string col,
                                                 long? helper)
        {
            // The id of the record at path col in folder helper (null: at the top), or null.
            return files.Read(tran => tran.QueryFirstOrDefault<long?>(new DbSqlText("SELECT Id FROM CaseFiles WHERE DeletionActionId IS NULL AND LocalPath = @col AND ParentFolderId IS @helper", new { col, helper })));
        }

        /// <summary>
        /// Because FindFileId skips deleted records, a path held only by a deleted record counts as
        /// free.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsPathFree(RoleAnnotationMapping files,
                                               string attr,
                                               long? util)
        {
            // True when no record takes path attr in folder util yet.
            return FindFileId(files, attr, util) == null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static CaseFileDbModel ToModel(object rawRow)
        {
            // Each row is read as a dictionary from column name to value.
            var row = (IDictionary<string, object>)rawRow;
            // Nullable columns go through ChangeType, so a stored value of any convertible numeric
            // type becomes T, and a null stays null. For example, a boxed int 7 for ParentFolderId
            // becomes 7L.
            T? Get<T>(string name) where T : struct => row[name] is null ? null : (T)System.Convert.ChangeType(row[name], typeof(T));
            // The direct (long) casts unbox, so those columns must come back as 64-bit integers or
            // the cast throws. The text columns are parsed back into Guids, into a DateTimeOffset
            // read with the invariant culture, and into a policy object built from the root of the
            // Info JSON.
            return new CaseFileDbModel
            {
                Id = (long)row["Id"],
                LatestPackId = Get<long>("LatestPackId"),
                OriginalPackUuid = row["OriginalPackUuid"] is string packUuid ? Guid.Parse(packUuid) : null,
                OriginalUuid = Guid.Parse((string)row["OriginalUuid"]),
                OriginalCustAbbrev = (string)row["OriginalCustAbbrev"],
                ParentFolderId = Get<long>("ParentFolderId"),
                ParentFileId = Get<long>("ParentFileId"),
                Priority = (string)row["Priority"],
                FsoType = (FsObjectType)(long)row["FsoType"],
                FileOrigin = (FileOriginType)(long)row["FileOrigin"],
                FileExtension = (string)row["FileExtension"],
                FileSize = (long)row["FileSize"],
                LocalPath = (string)row["LocalPath"],
                CreationTime = DateTimeOffset.Parse((string)row["CreationTime"], System.Globalization.CultureInfo.InvariantCulture),
                CreationActionId = (long)row["CreationActionId"],
                DeletionActionId = Get<long>("DeletionActionId"),
                Info = row["Info"] is string info ? new RuleAuthenticationPolicy(System.Text.Json.JsonDocument.Parse(info).RootElement) : null
            };
        }
    }
}
