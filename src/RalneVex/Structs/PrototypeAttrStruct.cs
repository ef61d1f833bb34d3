/*
 * Pairs an action field type, fixed once set, with a JSON payload that stays replaceable after
 * construction.
 */
using System.Text.Json.Nodes;
using VelreLio.Models;

namespace RalneVex.Structs
{
	internal class PrototypeAttrStruct
	{
		private readonly ActionFieldType _fieldType;
		internal ActionFieldType FieldType
		{
			get => _fieldType;
			init => _fieldType = value;
		}

		private JsonNode _info;

		internal JsonNode Info
		{
			get => _info;
			set => _info = value;
		}
	}
}
