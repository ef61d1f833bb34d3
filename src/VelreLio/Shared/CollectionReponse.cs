using System;
using System.Collections.Generic;
using VelreLio.Expressions;
using VelreLio.Models;
using VelreLio.Resolver;

namespace VelreLio.Shared
{
	/// <summary>
	/// The record of an action that was taken.
	/// So that user can always "undo" whatever they did.
	/// </summary>
	internal class CollectionReponse : MapSpecificationResolver
	{
		/// <summary>
		/// Id is writable after creation. The other fields are fixed once initialised.
		/// </summary>
		private long _id;
		private readonly long? _parentId;
		private readonly ActionTypeId _actionType;
		private readonly DateTimeOffset _when;
		private readonly List<StubReponse> _fields = new List<StubReponse>();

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
		/// Returns the backing list itself, not a copy. Changes made through it change this record.
		/// </summary>
		internal List<StubReponse> Fields() => _fields;
	}
}
