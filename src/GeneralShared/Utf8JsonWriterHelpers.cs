using System.Text.Json;

namespace GeneralShared;

/// <summary>
/// Provides helper methods for <see cref="Utf8JsonWriter"/>.
/// </summary>
public static class Utf8JsonWriterHelpers
{
    /// <summary>
    /// Each helper returns a wrapper over the same writer; the wrapper writes the start token and,
    /// on Dispose, the end token.
    /// </summary>
    public static JsonWriterObject MakeObject(this Utf8JsonWriter writer)
    {
        return new JsonWriterObject(writer);
    }

    /// <summary>
    /// A named start is only valid inside an object. A validating Utf8JsonWriter throws
    /// InvalidOperationException anywhere else.
    /// </summary>
    public static JsonWriterObject MakeObject(this Utf8JsonWriter writer, string propertyName)
    {
        return new JsonWriterObject(writer, propertyName);
    }

    /// <summary>
    /// A pre-encoded JsonEncodedText name can be reused without escaping it again.
    /// </summary>
    public static JsonWriterObject MakeObject(this Utf8JsonWriter writer, JsonEncodedText propertyName)
    {
        return new JsonWriterObject(writer, propertyName);
    }

    public static JsonWriterArray MakeArray(this Utf8JsonWriter writer)
    {
        return new JsonWriterArray(writer);
    }

    public static JsonWriterArray MakeArray(this Utf8JsonWriter writer, string propertyName)
    {
        return new JsonWriterArray(writer, propertyName);
    }

    public static JsonWriterArray MakeArray(this Utf8JsonWriter writer, JsonEncodedText propertyName)
    {
        return new JsonWriterArray(writer, propertyName);
    }
}
