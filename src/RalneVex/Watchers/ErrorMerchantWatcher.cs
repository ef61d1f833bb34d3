/*
 * Reads and writes ManagerTable rows as AssetPipelineDbModel objects. Each read runs in a read
 * transaction from Store, and ToModel turns every returned row into a model. Lookups return one
 * model by Id, or keyed lists by Reference and stage or by stage alone. Update writes the chosen
 * fields together with a logged, literal stage statement, and CreateTable runs the create
 * statement held in m_Table.
 */
namespace RalneVex.Watchers;

using RalneVex.Polices;
using GeneralDatabaseShared;
using GeneralShared;
using GeneralShared.Collections;
using VelreLio.Definitions;
using VelreLio.Expressions;
using OrchestrateDataCentral.Extensions;
using VelreLio.Consumers;
using OrchestrateDataCentral.Constants;
using VelreLio.Models;
using ComponentsLocal.Extensions;

internal partial class ErrorMerchantWatcher : AdapterModelExpression<ManagerSpecificationDef>
{
	// The table, its key columns, and the statement that creates it when it is missing.
	private static readonly string[] m_Table =
	{
		"ManagerTable", Const.Id, Const.Reference, Const.Stage, Const.LastHandled,
		"CREATE TABLE IF NOT EXISTS ManagerTable (Id INTEGER PRIMARY KEY, Reference INTEGER NOT NULL, Description TEXT, GLCode INTEGER, CasePakRuleSet TEXT, Stage TEXT, LastHandled TEXT NOT NULL, AmountOfAssetsAllocated INTEGER NOT NULL)"
	};

	internal ErrorMerchantWatcher(ManagerSpecificationDef key) : base(key) { }

	/// <summary>
	/// Only a model with no stage triggers the admissions lookup; the models it returns come from
	/// rows whose Stage is Admission, so the nested call for each of them does no further lookup.
	/// </summary>
	internal void VisitAdmissions(IDbWriteOps db, AssetPipelineDbModel model)
	{
		Store.DoInWriteTran(db, tran =>
		{
			FixedKeyedList<Context, AssetPipelineDbModel> admissions = model.Stage == null ? ByStage(db, PipelineStage.Admission, DateTimeOffset.Now) : null;
			admissions?.IterateListOuter(c => VisitAdmissions(db, c));
		});
	}

	internal void Update(IDbWriteOps parentTran, AssetPipelineDbModel model, IEnumerable<ThemeType> fields, DateTimeOffset now)
	{
		// The update targets the table named in m_Table[0], matches on Id, and covers only the
		// given fields.
		string qry = GeneralDatabaseQueryAssist.CreateUpdateQry(m_Table[0], Const.Id, fields);
		// This is a non parametrized SQL because the log doesn't handle parameterization of SQL statements.
		DbSqlText st = StageStatement(model.Id, model.Stage);
		// The journal entry records the stage change with both the update query and the literal
		// stage statement, and the returned text is written inside the update's write callback
		// next to that statement.
		string msg = parentTran.LogModelChanges(model, fields, now, new[] { (RefDatabaseTypes.EventJournalStageChange, qry, st) });
		parentTran.UpdateModel(qry, model, wtran =>
				{
					wtran.Write(msg);
					wtran.Execute(st);
				});
	}

	/// <summary>
	/// Builds a literal statement that sets Stage only when it differs, since IS treats NULL as
	/// equal to NULL: for id 7 and no stage it gives SET Stage = NULL WHERE Id = 7 AND NOT (Stage
	/// IS NULL), which changes no row that already holds NULL.
	/// </summary>
	private static DbSqlText StageStatement(long id, PipelineStage? stage)
	{
		string stageValue = stage == null ? "NULL" : $"'{stage}'";
		return new($"UPDATE ManagerTable SET Stage = {stageValue} WHERE Id = {id} AND NOT (Stage IS {stageValue})");
	}

	private static FixedKeyedList<Context, AssetPipelineDbModel> KeyedByContext(IEnumerable<object> rows, string keyColumn) => rows.TransformToFixedKeyedList(ToModel, p => p.CaseAndFile);

	private static FixedKeyedList<long, AssetPipelineDbModel> KeyedById(IEnumerable<object> rows, string keyColumn) => rows.TransformToFixedKeyedList(ToModel, p => p.Id);

	internal FixedKeyedList<long, AssetPipelineDbModel> ByReference(IDbReadOps db, long reference, PipelineStage? stage)
	{
		// With no stage the filter uses IS, so the null parameter matches rows whose Stage is
		// NULL; = would match none of them.
		string statementTerm = stage == null ? "IS @Stage" : "= @Stage";
		DbSqlText qry = new($"SELECT * FROM ManagerTable WHERE Reference = @Reference AND Stage {statementTerm}");
		IReadOnlyList<object> rows = Store.WithReadTran(db, tran => tran.Query(new DbSqlText(qry.SqlText, new { Reference = reference, Stage = stage?.ToString() })));
		return KeyedById(rows, Const.Reference);
	}

	internal async Task<FixedKeyedList<long, AssetPipelineDbModel>> ByReferenceAsync(IDbReadOps db, long reference, PipelineStage? stage)
	{
		string statementTerm = stage == null ? "IS @Stage" : "= @Stage";
		DbSqlText qry = new($"SELECT * FROM ManagerTable WHERE Reference = @Reference AND Stage {statementTerm}");
		IReadOnlyList<object> rows = await Store.WithReadTranAsync(db, tran => tran.QueryAsync(new DbSqlText(qry.SqlText, new { Reference = reference, Stage = stage?.ToString() })));
		return KeyedById(rows, Const.Reference);
	}

	internal AssetPipelineDbModel ById(IDbReadOps db, long id)
	{
		string qry = "SELECT * FROM ManagerTable WHERE Id = @Id";
		object row = Store.WithReadTran(db, tran => tran.QuerySingleOrDefault(new DbSqlText(qry, new { Id = id })));
		// When no row has the id, default (null) is returned instead of a model.
		return row == null ? default : ToModel(row);
	}

	internal FixedKeyedList<Context, AssetPipelineDbModel> ByStage(IDbReadOps db, PipelineStage stage, DateTimeOffset now)
	{
		// Oldest LastHandled comes first; the list is keyed by each model's CaseAndFile.
		DbSqlText qry = new("SELECT * FROM ManagerTable WHERE Stage = @Stage ORDER BY LastHandled ASC");
		IReadOnlyList<object> rows = Store.WithReadTran(db, tran => tran.Query(new DbSqlText(qry.SqlText, new { Stage = stage.ToString() })));
		return KeyedByContext(rows, Const.Reference);
	}

	internal void CreateTable(IDbWriteOps db)
	{
		Store.DoInWriteTran(db, tran =>
		{
			DbSqlText qry = new(m_Table[5]);
			tran.Execute(qry);
		});
	}

	/// <summary>
	/// The count is unboxed as long before the narrowing cast, because unboxing a boxed long
	/// straight to int would throw.
	/// </summary>
	private static AssetPipelineDbModel ToModel(object rawRow) => new(new Context((long)rawRow.Get(Const.Reference)!, (long)rawRow.Get(Const.Id)!))
	{
		Id = (long)rawRow.Get(Const.Id)!,
		Reference = (long)rawRow.Get(Const.Reference)!,
		Description = (string?)rawRow.Get(Const.Description),
		GLCode = (long?)rawRow.Get(Const.GLCode),
		RuleSet = (string?)rawRow.Get(Const.CasePakRuleSet),
		Stage = rawRow.ParseNullableStruct<PipelineStage>(Const.Stage),
		LastHandled = (DateTimeOffset)rawRow.Get(Const.LastHandled)!,
		AmountOfAssets = (int)(long)rawRow.Get(Const.AmountOfAssetsAllocated)!
	};
}
