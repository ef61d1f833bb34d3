using System;
using System.Collections.Generic;
using RalneVex.Structs;
using VelreLio.Models;
using VelreLio.Resolver;

namespace VelreLio.Definitions
{
	/// <summary>
	/// The record of an action that was taken.
	/// So that user can always "undo" whatever they did.
	/// </summary>
	internal class MappingSpecificationDef : MapSpecificationResolver
	{
		/// <summary>
		/// Same layout as CollectionReponse plus CaseId, which, like Id, stays writable after
		/// creation.
		/// </summary>
		private long _id;
		private readonly long? _parentId;
		private long? _caseId;
		private readonly ActionTypeId _actionType;
		private readonly DateTimeOffset _when;
		private readonly List<PrototypeAttrStruct> _fields = new List<PrototypeAttrStruct>();

		/// <summary>
		/// ID is the time when it was created.
		/// </summary>
		public long Id
		{
			get => _id;
			set { _id = value; }
		}
		internal long? ParentId
		{
			get => _parentId; 
			init => _parentId = value;
		}
		internal long? CaseId
		{
			get => _caseId; 
			set => _caseId = value;
		}
		internal ActionTypeId ActionType
		{
			get => _actionType;
			init => _actionType = value;
		}
		internal DateTimeOffset When
		{
			get => _when;
			init => _when = value;
		}
		/// <summary>
		/// What Printer had captured when the action was made; printed, not stored.
		/// </summary>
		internal string? Desc1 { get; init; }
		internal bool Extended { get; init; }
		/// <summary>
		/// Returns the backing list itself, so edits through it change this record.
		/// </summary>
		internal List<PrototypeAttrStruct> Fields() => _fields;
	}
}
