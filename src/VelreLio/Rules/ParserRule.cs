#nullable disable
namespace VelreLio.Rules;

using System.Collections.Generic;
using RalneVex.Structs;
using GeneralDatabaseShared;
using VelreLio.DbOperations;
using VelreLio.Definitions;
using VelreLio.Exporters;
using VelreLio.Expressions;
using VelreLio.Exporters;
using VelreLio.Models;
using VelreLio.Pools;

internal class ParserRule : AdapterModelExpression<ProccesorMappingPool>
{
	internal ParserRule(ProccesorMappingPool key) : base(key) { }

	internal void RegisterAnnotation(IDbWriteOps db, MappingSpecificationDef mapping, bool output)
	{
		IncludeProperty.DoInWriteTran(db, tran =>
		{
			InsertAnnotation(tran, mapping);
			// With a null Desc1 the transaction still runs but nothing is printed.
			if (output && mapping.Desc1 != null)
			{
				Printer.Instance.Msg("{0}", mapping.Desc1);
			}
		});
	}

	internal void UpdateAnnotation(IDbWriteTranOps parentTran, MappingSpecificationDef mapping)
	{
		IncludeProperty.DoInWriteTran(parentTran, tran =>
		{
			InsertAnnotation(tran, mapping);
			if (mapping.Desc1 != null)
			{
				Printer.Instance.Msg("{0}", mapping.Desc1);
			}
		});
	}

	internal MappingSpecificationDef CollectAnnotation(IDbWriteOps db, ActionTypeId actionType, long? register, long? href = null, IEnumerable<PrototypeAttrStruct> details = null)
	{
		// Desc1 takes whatever text Printer has captured so far, and the mapping is always marked
		// Extended. The action and its details are written with ids from the global sequences.
		var mapping = new MappingSpecificationDef { ParentId = register, CaseId = href, Extended = true, ActionType = actionType, When = DateTimeOffset.UtcNow, Desc1 = Printer.Instance.Capture() };
		if (details != null)
			mapping.FillMapping().AddRange(details);
		RegisterAnnotation(db, mapping, false);
		return mapping;
	}

	private void InsertAnnotation(IDbWriteTranOps tran, MappingSpecificationDef mapping)
	{
		mapping.Id = IncludeProperty.NextId(DbGlobalSequenceTable.Actions);
		tran.ExecuteInsert("Actions", ProperColumnsPairList.Create(DbPair.Pair("Id", mapping.Id), DbPair.Pair("ParentId", new DbPairValue(mapping.ParentId)),
			DbPair.Pair("CaseId", new DbPairValue(mapping.CaseId)), DbPair.Pair("ActionType", (int)mapping.ActionType), DbPair.Pair("When", new DbPairValue(mapping.When))));
		foreach (var field in mapping.FillMapping())
			tran.ExecuteInsert("ActionDetails", ProperColumnsPairList.Create(DbPair.Pair("Id", IncludeProperty.NextId(DbGlobalSequenceTable.ActionDetails)),
				DbPair.Pair("ActionId", mapping.Id), DbPair.Pair("FieldType", (int)field.FieldType), DbPair.Pair("Info", field.Info?.ToJsonString())));
	}
}
