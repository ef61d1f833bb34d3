using System.Text.Json;

namespace GeneralShared;

/// <summary>
/// Provides helper methods for <see cref="Utf8JsonWriter"/>.
/// </summary>
public static class Utf8JsonWriterHelpers
{
    /// <summary>
    /// Each helper writes only the start token and returns a wrapper over the same writer. Nothing
    /// here writes the end token.
    /// </summary>
    public static JsonWriterObject MakeObject(this Utf8JsonWriter writer)
    {
        writer.WriteStartObject();
        return new JsonWriterObject(writer);
    }

    /// <summary>
    /// A named start is only valid inside an object. A validating Utf8JsonWriter throws
    /// InvalidOperationException anywhere else.
    /// </summary>
    public static JsonWriterObject MakeObject(this Utf8JsonWriter writer, string propertyName)
    {
        writer.WriteStartObject(propertyName);
        return new JsonWriterObject(writer);
    }

    /// <summary>
    /// A pre-encoded JsonEncodedText name can be reused without escaping it again.
    /// </summary>
    public static JsonWriterObject MakeObject(this Utf8JsonWriter writer, JsonEncodedText propertyName)
    {
        writer.WriteStartObject(propertyName);
        return new JsonWriterObject(writer);
    }

    public static JsonWriterArray MakeArray(this Utf8JsonWriter writer)
    {
        writer.WriteStartArray();
        return new JsonWriterArray(writer);
    }

    public static JsonWriterArray MakeArray(this Utf8JsonWriter writer, string propertyName)
    {
        writer.WriteStartArray(propertyName);
        return new JsonWriterArray(writer);
    }

    public static JsonWriterArray MakeArray(this Utf8JsonWriter writer, JsonEncodedText propertyName)
    {
        writer.WriteStartArray(propertyName);
        return new JsonWriterArray(writer);
    }
}
