/*
 * Describes one action field as an init-only field type and optional file id, plus a JSON node
 * that callers may reassign.
 */
using System.Text.Json.Nodes;
using VelreLio.Models;

namespace VelreLio.Expressions
{
	internal class StubReponse
	{
		private readonly ActionFieldType _fieldType;
		private readonly long? _fileId;
		internal ActionFieldType FieldType
		{
			get => _fieldType;
			init => _fieldType = value;
		}
		internal long? FileId
		{
			get => _fileId; 
			init => _fileId = value;
		}

		private JsonNode _info;

		internal JsonNode Info
		{
			get => _info;
			set => _info = value;
		}
	}
}
