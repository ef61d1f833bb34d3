#nullable disable
namespace VelreLio.Rules;

using System.Collections.Generic;
using RalneVex.Structs;
using GeneralDatabaseShared;
using VelreLio.Definitions;
using VelreLio.Exporters;
using VelreLio.Expressions;
using VelreLio.Exporters;
using VelreLio.Models;
using VelreLio.Pools;

internal class ParserRule : AdapterModelExpression<ProccesorMappingPool>
{
	internal void RegisterAnnotation(IDbWriteOps db, MappingSpecificationDef mapping, bool output)
	{
		db.Write(tran =>
		{
			// With a null Desc1 the transaction still runs but nothing is printed.
			if (mapping.Desc1 != null)
			{
				Printer.Instance.Msg("{0}", mapping.Desc1);
			}
		});
	}

	internal void UpdateAnnotation(IDbWriteTranOps parentTran, MappingSpecificationDef mapping)
	{
		parentTran.Write(tran =>
		{
			if (mapping.Desc1 != null)
			{
				Printer.Instance.Msg("{0}", mapping.Desc1);
			}
		});
	}

	internal MappingSpecificationDef CollectAnnotation(IDbWriteOps db, ActionTypeId actionType, long? register, long? href = null, IEnumerable<PrototypeAttrStruct> details = null)
	{
		// Nothing is written here. Desc1 takes whatever text Printer has captured so far, and the
		// mapping is always marked Extended.
		return new MappingSpecificationDef { Register = register, Href = href, Extended = true, Processor = actionType, Desc1 = Printer.Instance.Capture() };
	}
}
