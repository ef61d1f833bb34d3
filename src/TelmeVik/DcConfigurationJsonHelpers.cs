using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json;
using GeneralShared.Collections;
using TelmeVik;

namespace GeneralShared.Extensions
{
    /// <summary>
    /// JSON readers the Dc* customer configuration classes use.
    /// </summary>
    public static class DcConfigurationJsonHelpers
    {
        /// <summary>
        /// A missing key or JSON null gives default without calling the converter.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T? GetConvertedStringIfFound<T>(this JsonElement parent, string key, Func<string, T> converter)
            => parent.GetStringIfFound(key) is { } value ? converter(value) : default;

        /// <summary>
        /// Items the converter turns into null are left out, so blank entries are skipped.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HashSet<string> SafeEnumerateArray(this JsonElement array, string itemName, Func<string, string?> converter)
            => array.EnumerateArray()
                .Select(x => x.ValueKind == JsonValueKind.String ? converter(x.GetString()!) : throw new BasicException($"Each {itemName} must be a string"))
                .OfType<string>()
                .ToHashSet(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Reads an object of string values, passing each key through keyConverter. A missing key gives
        /// an empty dictionary; two keys that convert alike throw.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FixedOrderedDictionary<string, string> SafeGetFixedOrderedDictionary(this JsonElement parent, string key, Func<string, string> keyConverter)
            => new(parent.GetDictionaryOrEmpty(key, WhenEmptyCollection.Allow, x => x.AsNonNullString()).GetList(),
                StringComparer.OrdinalIgnoreCase, x => keyConverter(x.Key), x => x.Value,
                (x, _) => throw new BasicException($"Duplicate found for key {x}"));

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DcBindingActionType? ToDcBindingActionType(this string text, StringComparison comparison)
            => Enum.GetValues<DcBindingActionType>().Cast<DcBindingActionType?>().FirstOrDefault(x => string.Equals(x.ToString(), text, comparison));

        /// <summary>
        /// Resolves the binding named by bindingKey and hands it to selector with the text and the
        /// optional keys and modifiers values. A binding id that is not configured gives null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TResult? Select<TResult>(this DcCustomerConfigKeyBindingList bindings, in JsonElement j, string bindingKey, string modifiersKey,
            string textKey, string keysKey, Func<DcCustomerConfigKeyBinding, string, JsonElement?, JsonElement?, TResult> selector) where TResult : class
            => bindings.FindById(j.GetNonBlankString(bindingKey)) is { } binding
                ? selector(binding, j.GetNonBlankString(textKey), j.GetPropertyIfFound(keysKey), j.GetPropertyIfFound(modifiersKey))
                : null;
    }
}

namespace TelmeVik.Helpers
{
    /// <summary>
    /// Messages of the storage settings checks.
    /// </summary>
    public static class StorageSettingsMessages
    {
        public const string StorageDirMustBeSet = "The storage directory must be set.";
    }

    /// <summary>
    /// Messages of the extension settings checks.
    /// </summary>
    public static class ExtensionSettingsMessages
    {
        public const string ExtensionMustNotBeEmptyString = "An extension must not be an empty string.";
    }
}

namespace TelmeVik
{
    public static class BooleanFlagHelpers
    {
        /// <summary>
        /// True gives 1 and false 0, ready to shift into a flag bit.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static byte AsByteFlag(this bool value) => value ? (byte)1 : (byte)0;
    }
}
