/*
 * Records actions and their detail rows in a write transaction, taking each id from Store's global
 * sequences, and can print the action's Desc1 text through Printer. CreateAction builds a mapping
 * from its arguments and inserts it without printing. InsertActionIn nests the writes in a
 * caller's transaction and prints whenever Desc1 is set.
 */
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
	internal ParserRule(ProccesorMappingPool pool) : base(pool) { }

	internal void InsertAction(IDbWriteOps db, MappingSpecificationDef mapping, bool output)
	{
		Store.DoInWriteTran(db, tran =>
		{
			InsertActionRows(tran, mapping);
			// Desc1 is printed only when the caller asks for output and Desc1 is not null.
			if (output && mapping.Desc1 != null)
			{
				Printer.Instance.Msg("{0}", mapping.Desc1);
			}
		});
	}

	internal void InsertActionIn(IDbWriteTranOps parentTran, MappingSpecificationDef mapping)
	{
		Store.DoInWriteTran(parentTran, tran =>
		{
			InsertActionRows(tran, mapping);
			if (mapping.Desc1 != null)
			{
				Printer.Instance.Msg("{0}", mapping.Desc1);
			}
		});
	}

	internal MappingSpecificationDef CreateAction(IDbWriteOps db, ActionTypeId actionType, long? parentId, long? caseId = null, IEnumerable<PrototypeAttrStruct> details = null)
	{
		// Desc1 takes whatever text Printer has captured so far, and the mapping is always marked
		// Extended. The action and its details are written with ids from the global sequences.
		var mapping = new MappingSpecificationDef { ParentId = parentId, CaseId = caseId, Extended = true, ActionType = actionType, When = DateTimeOffset.UtcNow, Desc1 = Printer.Instance.Capture() };
		if (details != null)
			mapping.Fields().AddRange(details);
		InsertAction(db, mapping, false);
		return mapping;
	}

	private void InsertActionRows(IDbWriteTranOps tran, MappingSpecificationDef mapping)
	{
		// The id is set on the mapping itself before any insert, so the detail rows can point to
		// it and the caller sees it afterwards.
		mapping.Id = Store.NextId(DbGlobalSequenceTable.Actions);
		tran.ExecuteInsert("Actions", ProperColumnsPairList.Create(DbPair.Pair("Id", mapping.Id), DbPair.Pair("ParentId", new DbPairValue(mapping.ParentId)),
			DbPair.Pair("CaseId", new DbPairValue(mapping.CaseId)), DbPair.Pair("ActionType", (int)mapping.ActionType), DbPair.Pair("When", new DbPairValue(mapping.When))));
		// Each field gets its own ActionDetails id; a null Info is stored as null instead of JSON
		// text.
		foreach (var field in mapping.Fields())
			tran.ExecuteInsert("ActionDetails", ProperColumnsPairList.Create(DbPair.Pair("Id", Store.NextId(DbGlobalSequenceTable.ActionDetails)),
				DbPair.Pair("ActionId", mapping.Id), DbPair.Pair("FieldType", (int)field.FieldType), DbPair.Pair("Info", field.Info?.ToJsonString())));
	}
}
