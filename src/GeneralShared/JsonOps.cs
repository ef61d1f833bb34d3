/*
 * Provides shared System.Text.Json option sets and thin wrappers that convert between JSON text,
 * documents, elements and typed values. The static constructor builds every option set once. Each
 * serializer set starts from the Web defaults, which use camelCase names and case-insensitive
 * reading. UpdateSerializerOptionsToDefaults then adds comment skipping, trailing-comma tolerance
 * and string enums, so the three serializer sets differ only in WriteIndented. All text and
 * element conversions here use the default serializer set or the document set. The NonNull
 * variants turn a null result into InvalidOperationException, while the AllowNull variants pass it
 * through.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text.Json;
using static GeneralShared.JsonOps;

namespace GeneralShared
{
    public static class JsonOps
    {
        private static readonly JsonSerializerOptions s_IndentedSerializerOptions;
        private static readonly JsonSerializerOptions s_NonIndentedSerializerOptions;
        private static readonly JsonSerializerOptions s_DefaultSerializerOptions;
        private static readonly JsonDocumentOptions s_DefaultDocumentOptions;

        public static JsonSerializerOptions DefaultJsonSerializerOptions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => s_DefaultSerializerOptions;
        }

        public static JsonSerializerOptions IndentedJsonSerializerOptions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => s_IndentedSerializerOptions;
        }

        public static JsonSerializerOptions NonIndentedJsonSerializerOptions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => s_NonIndentedSerializerOptions;
        }

        public static JsonDocumentOptions DefaultJsonDocumentOptions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => s_DefaultDocumentOptions;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static JsonOps()
        {
            // Each set gets its own new options instance, because the update call mutates what it
            // is given and adds a converter to it.
            s_IndentedSerializerOptions = UpdateSerializerOptionsToDefaults(
                new JsonSerializerOptions(JsonSerializerDefaults.Web) { WriteIndented = true }, true);
            s_NonIndentedSerializerOptions = UpdateSerializerOptionsToDefaults(
                new JsonSerializerOptions(JsonSerializerDefaults.Web) { WriteIndented = false }, false);
            // Passing null keeps the Web default for WriteIndented, which is false, so this set
            // writes the same compact output as the non-indented set.
            s_DefaultSerializerOptions = UpdateSerializerOptionsToDefaults(
                new JsonSerializerOptions(JsonSerializerDefaults.Web), null);

            // Parsing through JsonDocument reads these options, not the serializer ones, so the
            // same comment and trailing-comma tolerance is repeated here.
            s_DefaultDocumentOptions = new JsonDocumentOptions()
                {AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip};
        }

        /// <summary>
        /// Mutates the given options and returns that same instance. A null writeIndented leaves
        /// the caller's value alone. Each call adds another JsonStringEnumConverter.
        /// System.Text.Json refuses changes to options that have already been used, so pass a fresh
        /// instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static JsonSerializerOptions UpdateSerializerOptionsToDefaults(
            JsonSerializerOptions options, bool? writeIndented)
        {
            options.ReadCommentHandling = JsonCommentHandling.Skip;
            options.AllowTrailingCommas = true;
            options.Converters.Add(new System.Text.Json.Serialization.JsonStringEnumConverter());
            if (writeIndented != null)
            {
                options.WriteIndented = writeIndented.Value;
            }

            return options;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToJsonText<T>(T value)
        {
            // Output is compact and writes enums by name, for example a value of Color.Red becomes
            // "Red" in camelCase property output.
            return JsonSerializer.Serialize(value, DefaultJsonSerializerOptions);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T FromJsonTextAllowNull<T>(
            string jsonText)
        {
            // The text "null" yields default(T), and malformed text makes the serializer throw
            // JsonException.
            return JsonSerializer.Deserialize<T>(jsonText, DefaultJsonSerializerOptions);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T FromJsonTextNonNull<T>(string jsonText)
        {
            // The message names the runtime type, for example "Failed to parse string to Person
            // since the parsed value was null".
            return JsonSerializer.Deserialize<T>(jsonText, DefaultJsonSerializerOptions) ?? throw new InvalidOperationException(
                $"Failed to parse string to {typeof(T).Name} since the parsed value was null");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static JsonDocument FromJsonTextToDoc(string jsonText)
        {
            // The caller owns the returned document and must dispose it, since JsonDocument rents
            // pooled buffers.
            return JsonDocument.Parse(jsonText, DefaultJsonDocumentOptions);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static JsonElement FromJsonTextToElement(string jsonText)
        {
            using var document = JsonDocument.Parse(jsonText, DefaultJsonDocumentOptions);
            // Clone copies the root out of the document's buffers, which the using above releases
            // when the method returns. Without it, the returned element would refer to a disposed
            // document.
            return document.RootElement.Clone();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T FromJsonElementAllowNull<T>(
            JsonElement element)
        {
            // The element is read with the default serializer options, so enum names and camelCase
            // properties are accepted.
            return element.Deserialize<T>(DefaultJsonSerializerOptions);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T FromJsonElementNonNull<T>(JsonElement element)
        {
            return element.Deserialize<T>(DefaultJsonSerializerOptions) ?? throw new InvalidOperationException($"Failed to parse element to {nameof(T)} since the parsed value was null");
        }
    }
}
