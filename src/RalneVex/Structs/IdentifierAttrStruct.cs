using System;
using GeneralDatabaseShared;
using Dapper;

namespace RalneVex.Structs
{
	class IdentifierAttrStruct : IDatabaseVersionScript
	{
		/// <summary>
		/// Exact, case-sensitive replacement including the brackets; the predicate matches only
		/// these two names.
		/// </summary>
		private readonly Version m_DbVersion = new Version(0, 1, 3, 0);

		public Version DbVersion => m_DbVersion;

		public void Run(IDbWriteTranOps tran)
		{
			tran.Execute(
				x => x.Replace("[cv_Term]", "[cp_Term]"),
				x => x == "Content_2_DT" || x == "Content_2_ST");
		}
	}
}
