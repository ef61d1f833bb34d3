using System;
using System.Linq;
using GeneralDatabaseShared;
using OrchestrateDataCentral.Extensions;

namespace RalneVex.Structs
{
	/// <summary>
	/// Rewriting the stored definitions of the database's tables, views, indexes and triggers.
	/// </summary>
	internal static class DbSchemaExtensions
	{
		/// <summary>
		/// Every object whose name passes the filter is made again from its stored CREATE statement
		/// after rewrite. A table keeps its rows: they are copied over from the old table.
		/// </summary>
		internal static void Execute(this IDbWriteTranOps tran, Func<string, string> rewrite, Func<string, bool> names)
		{
			var found = tran.Query(new DbSqlText("SELECT type, name, sql FROM sqlite_master WHERE sql IS NOT NULL")).Cast<object>()
				.Select(static x => (Type: (string)x.Get("type")!, Name: (string)x.Get("name")!, Sql: (string)x.Get("sql")!))
				.Where(x => names(x.Name))
				.ToList();
			foreach (var (type, name, sql) in found)
			{
				if (type == "table")
				{
					tran.Execute(new DbSqlText($"ALTER TABLE [{name}] RENAME TO [{name}_old]"));
					tran.Execute(new DbSqlText(rewrite(sql)));
					tran.Execute(new DbSqlText($"INSERT INTO [{name}] SELECT * FROM [{name}_old]"));
					tran.Execute(new DbSqlText($"DROP TABLE [{name}_old]"));
				}
				else
				{
					tran.Execute(new DbSqlText($"DROP {type} [{name}]"));
					tran.Execute(new DbSqlText(rewrite(sql)));
				}
			}
		}
	}
}
