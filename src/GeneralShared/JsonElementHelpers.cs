/*
 * Reads typed values out of System.Text.Json JsonElement trees and throws BasicException, with the
 * offending kind or the raw JSON, when the data has the wrong shape. The methods form families by
 * suffix. As* methods convert an element already in hand. Get* methods demand that a named
 * property exists. *N methods let a JSON null through as null, *IfFound methods turn an absent or
 * null property into null, and *OrEmpty methods turn it into an empty collection. Each keyed
 * method first resolves the property through GetPropertyOrFail or GetPropertyIfFound, then hands
 * the element to the matching As* method, which checks ValueKind with ConfirmKinds before
 * converting; collection readers add a WhenEmptyCollection rule and a per-item converter that
 * falls back to JsonSerializer.
 */
using GeneralShared.Collections;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace GeneralShared;

public static class JsonElementHelpers
{
    /// <summary>
    /// Used by the dictionary readers when the caller passes no comparer, so property names match
    /// case-sensitively: "id" and "Id" become two separate keys.
    /// </summary>
    private static readonly StringComparer s_DefaultKeyComparer = StringComparer.Ordinal;


    #region strings
    /// <summary>
    /// Fails in this order: the key is missing, the value is JSON null, the value is not a string,
    /// or the text is empty or whitespace. NoInlining on this and the other helpers keeps each one
    /// as its own stack frame, so a trace shows which reader rejected the value.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetNonBlankString(this JsonElement parent, string key)
    {
        return parent.GetPropertyOrFail(key).AsNonBlankString();
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string AsNonBlankString(this JsonElement element)
    {
        // Applies the same checks as AsNonNullString, then refuses empty and whitespace-only text.
        var res = element.AsNonNullString();
        // IsNullOrWhiteSpace also rejects text made only of spaces or tabs, not just "".
        if (string.IsNullOrWhiteSpace(res))
        {
            throw new BasicException("Found blank where non-blank string expected");
        }

        return res;
    }
    /// <summary>
    /// A present empty string "" is accepted here; only a missing key, a JSON null or a non-string
    /// kind throws.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetNonNullString(this JsonElement parent, string key)
    {
        return parent.GetPropertyOrFail(key).AsNonNullString();
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string AsNonNullString(this JsonElement element)
    {
        var kind = element.ValueKind;
        // Null is tested before the kind check so the message says null rather than "Found Null
        // where String expected".
        if (kind == JsonValueKind.Null)
        {
            throw new BasicException("Found null where string expected");
        }

        // For a number such as 5, the kind check fails with "Found Number where String expected";
        // no conversion from other kinds is attempted.
        JsonValueKind[] expected = new[] { JsonValueKind.String };
        return element.ConvertAs(nameof(String), x =>
        {
            x.ConfirmKinds(expected);
            var res = x.GetString();
            // GetString gives a C# null for a JSON null, which was turned away above, so with a
            // String kind this branch is not expected to run.
            if (res is null)
            {
                throw new BasicException("Unexpectedly, encountered a C# null");
            }

            return res;
        });
    }
    /// <summary>
    /// Unlike the *IfFound readers, this one requires the key. Only an explicit JSON null maps to
    /// null, while a number or an object still throws.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string? GetStringAllowNull(this JsonElement parent, string key)
    {
        var element = parent.GetPropertyOrFail(key);
        var kind = element.ValueKind;
        if (kind == JsonValueKind.Null)
        {
            return null;
        }

        JsonValueKind[] expected = new[] { JsonValueKind.String };
        return element.ConvertAs(nameof(String), x =>
        {
            x.ConfirmKinds(expected);
            return x.GetString()!;   // Try assuming null won't be returned here
        });
    }
    /// <summary>
    /// TryGetProperty matches names case-sensitively. It throws InvalidOperationException, not
    /// BasicException, when the parent is not a JSON object. The failure message embeds the
    /// parent's whole raw text, so a large parent gives a long message.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static JsonElement GetPropertyOrFail(this JsonElement parent, string key)
    {
        if (parent.TryGetProperty(key, out var property))
        {
            return property;
        }

        throw new BasicException($"Property {key} not found in {parent.ToJsonString()}");
    }
    /// <summary>
    /// An absent property and one whose value is JSON null both give null, so callers cannot tell
    /// the two apart.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static JsonElement? GetPropertyIfFound(this JsonElement parent, string key)
    {
        return parent.ConvertIfFound<JsonElement>(key, x => x);
    }
    /// <summary>
    /// Struct-only counterpart of ConvertIfNotNull. Here T? means Nullable&lt;T&gt;, which lets
    /// value results such as int, Guid or JsonElement itself report "absent" as null. The callback
    /// runs only for a present, non-null value.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static T? ConvertIfFound<T>(this JsonElement parent, string key, Func<JsonElement, T?> ifFound)
        where T : struct
    {
        var found = parent.TryGetProperty(key, out var element);
        if (found == false)
        {
            return null;
        }

        var kind = element.ValueKind;
        if (kind == JsonValueKind.Null)
        {
            return null;
        }

        return ifFound(element);
    }
    /// <summary>
    /// Simply invokes the converter on the element as it is.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static T ConvertAs<T>(this JsonElement element, string typeName, Func<JsonElement, T> converter)
    {
        return converter(element);
    }
    /// <summary>
    /// A missing key or JSON null gives null, a present "" is returned as it is, and a non-string
    /// value such as true throws.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string? GetStringIfFound(this JsonElement parent, string key)
    {
        return ConvertIfNotNull(parent.GetPropertyIfFound(key), x => x.AsNonNullString());
    }
    /// <summary>
    /// Here a present blank string throws rather than being treated like an absent one; only a
    /// missing key or JSON null gives null.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string? GetNonBlankStringIfFound(this JsonElement parent, string key)
    {
        return ConvertIfNotNull(parent.GetPropertyIfFound(key), x => x.AsNonBlankString());
    }
    /// <summary>
    /// GetRawText returns the value as written in the JSON, with quotes for a string and the full
    /// body for an object, so error messages show values as they appeared in the input.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string ToJsonString(this JsonElement element)
    {
        return element.GetRawText();
    }
    /// <summary>
    /// params lets callers list several accepted kinds, as AsBoolean does with True and False.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ConfirmKinds(this JsonElement element, params JsonValueKind[] expected)
    {
        if (Array.IndexOf(expected, element.ValueKind) < 0)
        {
            // For example, AsBoolean on the string "true" fails with "Found String where True or
            // False expected".
            throw new BasicException($"Found {element.ValueKind} where {string.Join(" or ", expected)} expected");
        }
    }
    #endregion

    #region enums
    /// <summary>
    /// Matching ignores case, so "red" and "RED" both parse to a member named Red. Enum.TryParse
    /// also accepts numeric text such as "2", even when no member has that value. A JSON number 2,
    /// as opposed to the string "2", is rejected earlier by AsNonBlankString.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static TEnum AsEnum<TEnum>(this JsonElement element) where TEnum : struct, Enum
    {
        var found = Enum.TryParse<TEnum>(element.AsNonBlankString(), true, out TEnum rets);
        if (found == false)
        {
            throw new BasicException($"Unable to convert to enum {element}");
        }

        return rets;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static TEnum GetEnum<TEnum>(this JsonElement parent, string key) where TEnum : struct, Enum
    {
        return parent.GetPropertyOrFail(key).AsEnum<TEnum>();
    }
    /// <summary>
    /// Repeats the parsing from AsEnum inside the callback rather than calling it, so the two must
    /// be kept in step. A missing key or JSON null gives null, while a blank string or an unknown
    /// name throws.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static TEnum? GetEnumIfFound<TEnum>(this JsonElement parent, string key) where TEnum : struct, Enum
    {
        return parent.ConvertIfFound<TEnum>(key, x =>
        {
            var found = Enum.TryParse<TEnum>(x.AsNonBlankString(), true, out TEnum rets);
            if (found == false)
            {
                throw new BasicException($"Unable to convert to enum {x}");
            }

            return rets;
        });
    }
    #endregion

    #region scalars
    /// <summary>
    /// JSON null gives null; anything else must pass AsInt32, so a string "5" still throws.
    /// AsInt64N, AsBooleanN, AsGuidN and AsBytesFromBase64N below follow the same pattern with
    /// their own non-null reader.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int? AsInt32N(this JsonElement element) //just written this way for quick but uncommon case
    {
        var kind = element.ValueKind;
        if (kind == JsonValueKind.Null)
        {
            return null;
        }

        return element.AsInt32();
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static long? AsInt64N(this JsonElement element) //just written this way for quick but uncommon case
    {
        var kind = element.ValueKind;
        if (kind == JsonValueKind.Null)
        {
            return null;
        }

        return element.AsInt64();
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool? AsBooleanN(this JsonElement element)
    {
        var kind = element.ValueKind;
        if (kind == JsonValueKind.Null)
        {
            return null;
        }

        return element.AsBoolean();
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Guid? AsGuidN(this JsonElement element)
    {
        var kind = element.ValueKind;
        if (kind == JsonValueKind.Null)
        {
            return null;
        }

        return element.AsGuid();
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static byte[]? AsBytesFromBase64N(this JsonElement element) //its quick, only written it this way for the error handling
    {
        var kind = element.ValueKind;
        if (kind == JsonValueKind.Null)
        {
            return null;
        }

        return element.AsBytesFromBase64();
    }
    /// <summary>
    /// The kind check comes first, so a quoted "5" fails as a String. TryGetInt32 then rejects
    /// numbers that are fractional, like 1.5, or outside the int range, like 3000000000.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int AsInt32(this JsonElement element)
    {
        element.ConfirmKinds(JsonValueKind.Number);
        if (element.TryGetInt32(out var res) == false)
        {
            throw new BasicException($"Unable to convert to Int32 {element}");
        }

        return res;
    }
    /// <summary>
    /// TryGetInt64 accepts 3000000000 but still rejects fractional values such as 1.5.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static long AsInt64(this JsonElement element)
    {
        element.ConfirmKinds(JsonValueKind.Number);
        if (element.TryGetInt64(out var res) == false)
        {
            throw new BasicException($"Unable to convert to Int64 {element}");
        }

        return res;
    }
    /// <summary>
    /// GetBoolean is called only after the kind is confirmed, because on any other kind it throws
    /// its own InvalidOperationException.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool AsBoolean(this JsonElement element)
    {
        element.ConfirmKinds(JsonValueKind.True, JsonValueKind.False);
        return element.GetBoolean();
    }
    /// <summary>
    /// A Guid must arrive as a JSON string whose text TryGetGuid can parse; otherwise the raw
    /// element appears in the message.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Guid AsGuid(this JsonElement element)
    {
        element.ConfirmKinds(JsonValueKind.String);
        if (element.TryGetGuid(out var res) == false)
        {
            throw new BasicException($"Unable to convert to Guid {element}");
        }

        return res;
    }
    /// <summary>
    /// Text that is not valid Base64 makes TryGetBytesFromBase64 return false, which becomes a
    /// BasicException carrying the element's raw text.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static byte[] AsBytesFromBase64(this JsonElement element)
    {
        element.ConfirmKinds(JsonValueKind.String);
        if (element.TryGetBytesFromBase64(out var res) == false)
        {
            throw new BasicException($"Unable to convert from base64 {element}");
        }

        return res;
    }
    /// <summary>
    /// A missing key or JSON null gives null, but a present value of the wrong kind or range still
    /// throws. The Int64, Boolean and Guid versions below follow the same rule.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int? GetInt32IfFound(this JsonElement parent, string key)
    {
        return parent.ConvertIfFound<int>(key, x => x.AsInt32());
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static long? GetInt64IfFound(this JsonElement parent, string key)
    {
        return parent.ConvertIfFound<long>(key, x => x.AsInt64());
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool? GetBooleanIfFound(this JsonElement parent, string key)
    {
        return parent.ConvertIfFound<bool>(key, x => x.AsBoolean());
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Guid? GetGuidIfFound(this JsonElement parent, string key)
    {
        return parent.ConvertIfFound<Guid>(key, x => x.AsGuid());
    }
    /// <summary>
    /// byte[] is a reference type, so this goes through ConvertIfNotNull rather than the
    /// struct-only ConvertIfFound.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static byte[]? GetBytesFromBase64IfFound(this JsonElement parent, string key)
    {
        return ConvertIfNotNull(parent.GetPropertyIfFound(key), x => x.AsBytesFromBase64());
    }
    /// <summary>
    /// These required-key readers throw on a missing key, a JSON null or a wrong kind, since the
    /// non-N As* methods never accept Null.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int GetInt32(this JsonElement parent, string key)
    {
        return parent.GetPropertyOrFail(key).AsInt32();
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static long GetInt64(this JsonElement parent, string key)
    {
        return parent.GetPropertyOrFail(key).AsInt64();
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool GetBoolean(this JsonElement parent, string key)
    {
        return parent.GetPropertyOrFail(key).AsBoolean();
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Guid GetGuid(this JsonElement parent, string key)
    {
        return parent.GetPropertyOrFail(key).AsGuid();
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static byte[] GetBytesFromBase64(this JsonElement parent, string key)
    {
        return parent.GetPropertyOrFail(key).AsBytesFromBase64();
    }
    #endregion

    #region arrays
    /// <summary>
    /// Applies the empty-collection rule to a finished collection. ConvertToNull turns an empty or
    /// null collection into null. Allow returns it unchanged, null included. Any other value, Fail
    /// among them, throws on empty or null.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static T? ApplyEmptyRule<T>(WhenEmptyCollection ifEmpty,
        T? collection) where T : class, IEnumerable
    {
        bool isEmpty;

        if (collection is null)
        {
            isEmpty = true;
        }
        else
        {
            // Emptiness is found by asking the enumerator for a first item, which works for any
            // IEnumerable without a Count. For example, a zero-length array gives MoveNext false,
            // so isEmpty is true.
            isEmpty = collection.GetEnumerator().MoveNext() == false;
        }

        T? output;

        // Worked cases for an empty array: ConvertToNull yields null, Allow yields the empty
        // array, and Fail throws.
        if (ifEmpty == WhenEmptyCollection.ConvertToNull)
        {
            if (isEmpty)
            {
                output = null;
            }
            else
            {
                output = collection!;
            }
        }
        else if (ifEmpty == WhenEmptyCollection.Allow)
        {
            output = collection;
        }
        else
        {
            if (isEmpty)
            {
                throw new BasicException("After list is calculated, is empty and this is unexpected");
            }

            output = collection!;
        }

        return output;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static T[] AsArray<T>(this JsonElement element, WhenEmptyCollection ifEmpty, Func<JsonElement, T>? converter = null)
    {
        var len = element.GetArrayLength();
        // The length is checked before conversion, so an empty array with Fail throws without
        // touching the converter. ApplyEmptyRule then applies the same rule to the converted
        // result. GetArrayLength throws InvalidOperationException when the element is not a JSON
        // array.
        if (len == 0 && ifEmpty == WhenEmptyCollection.Fail)
        {
            throw new BasicException("Expected at least one entry");
        }
        var items = element.EnumerateArray();
        // ToItem supplies the per-item function handed to OutputArray: the caller's converter or,
        // when that is null, JsonSerializer with default options.
        var rets = items.OutputArray(ToItem(converter));
        var result = ApplyEmptyRule(ifEmpty, rets);
        return result!;
    }
    /// <summary>
    /// Follows the same path as AsArray; the T? element type only lets a converter return null
    /// entries without a nullability warning.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static T?[] AsArrayN<T>(this JsonElement element, WhenEmptyCollection ifEmpty, Func<JsonElement, T?>? converter = null)
    {
        return element.AsArray(ifEmpty, converter);
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static T[] GetArray<T>(this JsonElement parent, string key, WhenEmptyCollection ifEmpty, Func<JsonElement, T>? converter = null)
    {
        return parent.GetPropertyOrFail(key).AsArray(ifEmpty, converter);
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static T?[] GetArrayN<T>(this JsonElement parent, string key, WhenEmptyCollection ifEmpty, Func<JsonElement, T?>? converter = null)
    {
        return parent.GetPropertyOrFail(key).AsArrayN(ifEmpty, converter);

    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static T[]? GetArrayIfFound<T>(this JsonElement parent, string key, WhenEmptyCollection ifEmpty, Func<JsonElement, T>? converter = null)
    {
        return ConvertIfNotNull(parent.GetPropertyIfFound(key), x => x.AsArray(ifEmpty, converter));
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static T?[]? GetArrayNIfFound<T>(this JsonElement parent, string key, WhenEmptyCollection ifEmpty, Func<JsonElement, T?>? converter = null)
    {
        return ConvertIfNotNull(parent.GetPropertyIfFound(key), x => x.AsArrayN(ifEmpty, converter));
    }
    /// <summary>
    /// A missing key or JSON null gives Array.Empty, a shared zero-length instance. A present array
    /// follows ifFoundAndEmpty: with Fail an empty array still throws, and with ConvertToNull it
    /// comes back as null from GetArrayIfFound, so it also ends up as the empty array here.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static T[] GetArrayOrEmpty<T>(this JsonElement parent, string key, WhenEmptyCollection ifFoundAndEmpty, Func<JsonElement, T>? converter = null)
    {
        var found = parent.GetArrayIfFound(key, ifFoundAndEmpty, converter);
        if (found is null)
        {
            return Array.Empty<T>();
        }

        return found;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static T?[] GetArrayNOrEmpty<T>(this JsonElement parent, string key, WhenEmptyCollection ifFoundAndEmpty, Func<JsonElement, T?>? converter = null)
    {
        var found = parent.GetArrayNIfFound(key, ifFoundAndEmpty, converter);
        if (found is null)
        {
            return Array.Empty<T?>();
        }

        return found;
    }
    #endregion

    #region objects (not in elements but in value or maybe shared class instead)
    /// <summary>
    /// JSON null gives null; any other non-object kind, such as an array, throws in AsJsonObject.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static JsonElement? AsJsonObjectN(this JsonElement element)
    {
        var kind = element.ValueKind;
        if (kind == JsonValueKind.Null)
        {
            return null;
        }

        return element.AsJsonObject();
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static JsonElement AsJsonObject(this JsonElement element)
    {
        return element.ConvertObject(x => x);
    }
    /// <summary>
    /// The kind check runs before the callback, so ifObject only ever sees a JSON object.
    /// AsJsonObject passes x =&gt; x to get the element back unchanged.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static T ConvertObject<T>(this JsonElement element, Func<JsonElement, T> ifObject)
    {
        element.ConfirmKinds(JsonValueKind.Object);
        return ifObject(element);
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static JsonElement GetJsonObject(this JsonElement parent, string key)
    {
        return parent.GetPropertyOrFail(key).AsJsonObject();
    }
    /// <summary>
    /// The key must exist, but its value may be JSON null, which gives null.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static JsonElement? GetJsonObjectN(this JsonElement parent, string key)
    {
        return parent.GetPropertyOrFail(key).AsJsonObjectN();
    }
    /// <summary>
    /// ConvertIfFound maps a missing key or JSON null to null before its callback runs. The
    /// callback here, and the one in GetNullableJsonObjectIfFound, therefore only sees non-null
    /// values, and a present array or string throws in both.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static JsonElement? GetNonNullJsonObjectIfFound(this JsonElement parent, string key)
    {
        return parent.ConvertIfFound<JsonElement>(key, x => x.AsJsonObject());
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static JsonElement? GetNullableJsonObjectIfFound(this JsonElement parent, string key)
    {
        return parent.ConvertIfFound<JsonElement>(key, x => x.AsJsonObjectN());
    }
    /// <summary>
    /// Reference-type counterpart of ConvertIfFound. A null input gives null and the converter is not
    /// called.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static T? ConvertIfNotNull<T>(JsonElement? element, Func<JsonElement, T?> ifFound)
        where T : class
    {
        if (element is null)
        {
            return null;
        }

        return ifFound(element.Value);
    }
    /// <summary>
    /// Without a converter, the value is read by JsonSerializer with its default options.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static Func<JsonElement, T> ToItem<T>(Func<JsonElement, T>? converter)
    {
        // Deserialize<T> returns null for a JSON null when T is a reference or nullable type; the
        // ! only silences the warning, so that null reaches the caller. A shape the serializer
        // cannot map throws JsonException, not BasicException.
        return converter ?? (x => x.Deserialize<T>()!);
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static T AsConverter<T>(this JsonElement element, Func<JsonElement, T>? converter = null)
    {
        // Neither a JSON null nor a null from the converter is let through.
        element.ConfirmKinds(JsonValueKind.Object, JsonValueKind.Array, JsonValueKind.String, JsonValueKind.Number, JsonValueKind.True, JsonValueKind.False);
        // With no converter, a JSON string "abc" read as string gives "abc", and an object is
        // deserialized by property name using the serializer's default, case-sensitive matching.
        var res = ToItem(converter)(element);
        if (res is null)
        {
            throw new BasicException($"Unable to convert {element}");
        }

        return res;
    }
    /// <summary>
    /// JSON null gives default without calling the converter. T is unconstrained, so default is
    /// null for reference types but the zero value for value types, for example 0 for int.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static T? AsConverterN<T>(this JsonElement element, Func<JsonElement, T?>? converter = null)
    {
        var kind = element.ValueKind;
        if (kind == JsonValueKind.Null)
        {
            return default;
        }

        return ToItem(converter)(element);
    }
    /// <summary>
    /// The ! only suppresses a warning; AsConverter throws rather than return null.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static T GetObject<T>(this JsonElement parent, string key, Func<JsonElement, T>? converter = null) where T : class
    {
        return parent.GetPropertyOrFail(key).AsConverter(converter)!;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static T? GetObjectN<T>(this JsonElement parent, string key, Func<JsonElement, T?>? converter = null) where T : class
    {
        var re = parent.GetPropertyOrFail(key).AsConverterN(converter); //has to allow null returns
        return re;
    }
    /// <summary>
    /// A missing key or JSON null gives null. A present value goes through AsConverter, so a
    /// converter that returns null throws rather than being read as absent.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static T? GetNonNullObjectIfFound<T>(this JsonElement parent, string key, Func<JsonElement, T>? converter = null) where T : class
    {
        return ConvertIfNotNull(parent.GetPropertyIfFound(key), x => x.AsConverter(converter));
    }
    /// <summary>
    /// A missing key or JSON null gives null without calling the converter, and a present value may
    /// still convert to null through AsConverterN.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static T? GetNullableObjectIfFound<T>(this JsonElement parent, string key, Func<JsonElement, T?>? converter = null) where T : class
    {
        return ConvertIfNotNull(parent.GetPropertyIfFound(key), x => x.AsConverterN(converter));
    }
    #endregion

    #region dictionary
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static IEqualityComparer<string> ComparerOrDefault(
        IEqualityComparer<string>? comparer)
    {
        if (comparer is null)
        {
            return s_DefaultKeyComparer;
        }

        return comparer;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static FixedOrderedDictionary<string, T> AsDictionary<T>(this JsonElement element,
        WhenEmptyCollection ifEmpty,
        Func<JsonElement, T>? converter = null,
        IEqualityComparer<string>? comparer = null)
    {
        // The count is taken before any value is converted, so an empty object with Fail throws
        // without calling the converter. Only Fail is checked here. With Allow or ConvertToNull, an
        // empty object gives an empty dictionary, never null. EnumerateObject throws
        // InvalidOperationException when the element is not a JSON object.
        var len = element.EnumerateObject().Count();
        if (len == 0 && ifEmpty == WhenEmptyCollection.Fail)
        {
            throw new BasicException("Expected at least one entry");
        }
        var toItem = ToItem(converter);
        // Select is lazy, so no value is converted on this line. Each pair keeps the property name
        // as written, and EnumerateObject yields a repeated property name as a separate entry. The
        // object is walked twice, once for Count above and once here.
        var pairs = element.EnumerateObject().Select(x => new KeyValuePair<string, T>(x.Name, toItem(x.Value)));
        comparer = ComparerOrDefault(comparer);

        // The delegate passed last throws a BasicException with a duplicate-key message. Which
        // names count as equal is decided by comparer: ordinal by default, so "a" and "A" differ,
        // while under StringComparer.OrdinalIgnoreCase they match.
        return new FixedOrderedDictionary<string, T>(pairs, comparer, x => x.Key, x => x.Value,
            (x, _) =>
            {
                throw new BasicException($"Duplicate found for key {x}");
            });
    }
    /// <summary>
    /// Follows the same path as AsDictionary; only the declared value type becomes T?, so a
    /// converter may return null for entries.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static FixedOrderedDictionary<string, T?> AsDictionaryN<T>(this JsonElement element,
        WhenEmptyCollection ifEmpty,
        Func<JsonElement, T?>? converter = null,
        IEqualityComparer<string>? comparer = null)
    {
        return element.AsDictionary(ifEmpty, converter, comparer);
    }
    /// <summary>
    /// The key must exist. A JSON null value then fails inside AsDictionary, because
    /// EnumerateObject throws InvalidOperationException on any non-object.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static FixedOrderedDictionary<string, T> GetDictionary<T>(this JsonElement parent,
        string key, WhenEmptyCollection ifEmpty,
        Func<JsonElement, T>? converter = null,
        IEqualityComparer<string>? comparer = null)
    {
        return parent.GetPropertyOrFail(key).AsDictionary(ifEmpty, converter, comparer);
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static FixedOrderedDictionary<string, T?> GetDictionaryN<T>(this JsonElement parent,
        string key, WhenEmptyCollection ifEmpty,
        Func<JsonElement, T?>? converter = null,
        IEqualityComparer<string>? comparer = null)
    {
        return parent.GetPropertyOrFail(key).AsDictionaryN(ifEmpty, converter, comparer);
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static FixedOrderedDictionary<string, T>? GetDictionaryIfFound<T>(this JsonElement parent,
        string key, WhenEmptyCollection ifEmpty,
        Func<JsonElement, T>? converter = null,
        IEqualityComparer<string>? comparer = null)
    {
        return ConvertIfNotNull(parent.GetPropertyIfFound(key), x => x.AsDictionary(ifEmpty, converter, comparer));
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static FixedOrderedDictionary<string, T?>? GetDictionaryNIfFound<T>(this JsonElement parent,
        string key, WhenEmptyCollection ifEmpty,
        Func<JsonElement, T?>? converter = null,
        IEqualityComparer<string>? comparer = null)
    {
        return ConvertIfNotNull(parent.GetPropertyIfFound(key), x => x.AsDictionaryN(ifEmpty, converter, comparer));
    }
    /// <summary>
    /// AsDictionary never returns null, so found is null only when the key is missing or its value
    /// is JSON null. The empty fallback gets the same comparer and the same throwing delegate, so
    /// it behaves like a parsed dictionary.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static FixedOrderedDictionary<string, T> GetDictionaryOrEmpty<T>(this JsonElement parent,
        string key, WhenEmptyCollection ifFoundAndEmpty,
        Func<JsonElement, T>? converter = null,
        IEqualityComparer<string>? comparer = null)
    {
        var found = parent.GetDictionaryIfFound(key, ifFoundAndEmpty, converter, comparer);
        if (found is null)
        {
            return new FixedOrderedDictionary<string, T>(Array.Empty<KeyValuePair<string, T>>(), ComparerOrDefault(comparer), x => x.Key, x => x.Value,
                (x, _) =>
                {
                    throw new BasicException($"Duplicate found for key {x}");
                });
        }

        return found;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static FixedOrderedDictionary<string, T?> GetDictionaryNOrEmpty<T>(this JsonElement parent,
        string key, WhenEmptyCollection ifFoundAndEmpty,
        Func<JsonElement, T?>? converter = null,
        IEqualityComparer<string>? comparer = null)
    {
        var found = parent.GetDictionaryNIfFound(key, ifFoundAndEmpty, converter, comparer);
        if (found is null)
        {
            return new FixedOrderedDictionary<string, T?>(Array.Empty<KeyValuePair<string, T?>>(), ComparerOrDefault(comparer), x => x.Key, x => x.Value,
                (x, _) =>
                {
                    throw new BasicException($"Duplicate found for key {x}");
                });
        }

        return found;
    }
    #endregion

    #region keyed collections
    /// <summary>
    /// As with AsArray, an empty array with Fail throws before any item is converted, and a
    /// non-array element makes GetArrayLength throw InvalidOperationException. keyRetriever reads
    /// each key from the converted item, not from the JSON, and ifExists defaults to Fail.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static FixedKeyedList<TKey, T> ToKeyedList<TKey, T>(this JsonElement element,
        Func<T, TKey> keyRetriever,
        WhenEmptyCollection ifEmpty,
        Func<JsonElement, T>? converter = null,
        ActionIfKeyExists ifExists = ActionIfKeyExists.Fail,
        IEqualityComparer<TKey>? comparer = null)
    {
        var len = element.GetArrayLength();
        if (len == 0 && ifEmpty == WhenEmptyCollection.Fail)
        {
            throw new BasicException("Expected at least one entry");
        }
        var items = element.EnumerateArray();
        return items.OutputFixedList(keyRetriever, ToItem(converter), comparer!, ifExists);
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static FixedKeyedList<TKey, T> GetKeyedList<TKey, T>(this JsonElement parent,
        string key,
        Func<T, TKey> keyRetriever,
        WhenEmptyCollection ifEmpty,
        Func<JsonElement, T>? converter = null,
        ActionIfKeyExists ifExists = ActionIfKeyExists.Fail,
        IEqualityComparer<TKey>? comparer = null)
    {
        return parent.GetPropertyOrFail(key).ToKeyedList(keyRetriever, ifEmpty, converter, ifExists, comparer);
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static FixedKeyedList<TKey, T>? GetKeyedListIfFound<TKey, T>(this JsonElement parent,
        string key,
        Func<T, TKey> keyRetriever,
        WhenEmptyCollection ifEmpty,
        Func<JsonElement, T>? converter = null,
        ActionIfKeyExists ifExists = ActionIfKeyExists.Fail,
        IEqualityComparer<TKey>? comparer = null)
    {
        return ConvertIfNotNull(parent.GetPropertyIfFound(key), x => x.ToKeyedList(keyRetriever, ifEmpty, converter, ifExists, comparer));
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static FixedKeyedList<TKey, T> GetKeyedListOrEmpty<TKey, T>(this JsonElement parent,
        string key,
        Func<T, TKey> keyRetriever,
        WhenEmptyCollection ifFoundAndEmpty,
        Func<JsonElement, T>? converter = null,
        ActionIfKeyExists ifExists = ActionIfKeyExists.Fail,
        IEqualityComparer<TKey>? comparer = null)
    {
        // found is null when the key is missing or its value is JSON null. The empty list is then
        // built from a zero-length T array with an identity converter, reusing keyRetriever and
        // comparer; ifExists is left at its default, which has no items to act on.
        var found = parent.GetKeyedListIfFound(key, keyRetriever, ifFoundAndEmpty, converter, ifExists, comparer);
        if (found is null)
        {
            return Array.Empty<T>().OutputFixedList(keyRetriever, x => x, comparer!);
        }

        return found;
    }
    #endregion
}
