using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace GeneralShared.Collections
{
    /// <summary>
    /// A dictionary with generic key value pairs.  Pairs are set at time of construction and cannot be changed after creation.
    /// </summary>
    /// <typeparam name="TKey">The data type of the key.</typeparam>
    /// <typeparam name="TValue">The data type of the value.</typeparam>
    public partial class FixedOrderedDictionary<TKey, TValue> : OrderedDictionaryBase<TKey, TValue>, IFixedOrderedDictionary<TKey, TValue>
    {
        /// <summary>
        /// Creates a clone of an existing IOrderedDictionaryBase
        /// </summary>
        /// <param name="dictionaryToClone">The collection to clone.</param>
        /// <param name="options">The collection options.</param>
        /// <returns>The new IFixedOrderedDictionary</returns>
        public static FixedOrderedDictionary<TKey, TValue> MakeClone(IOrderedDictionaryBase<TKey, TValue> dictionaryToClone, CollectionOptions? options = null) => new FixedOrderedDictionary<TKey, TValue>(dictionaryToClone.GetList(), options);

        /// <summary>
        /// Returns the number of items in the dictionary.
        /// </summary>
        public int Count => this._prv_Dictionary.Count;

        /// <summary>
        /// Returns a copy of the pairs in the dictionary.
        /// </summary>
        /// <returns>The copied pairs.</returns>
        public IReadOnlyList<KeyValuePair<TKey, TValue>> GetList() => this._prv_Dictionary.ToList();

        /// <summary>
        /// Returns a copy of all the keys in the dictionary.
        /// </summary>
        public IReadOnlyList<TKey> Keys => this._prv_Dictionary.Select(x => x.Key).ToList();

        /// <summary>
        /// Returns a copy of all the values in the dictionary.
        /// </summary>
        public IReadOnlyList<TValue> Values => this._prv_Dictionary.Select(x => x.Value).ToList();

        /// <summary>
        /// Returns whether an item exists in the dictionary, by its key.
        /// </summary>
        /// <param name="key">The key of the item to search for.</param>
        /// <returns>True if the key exists in the dictionary.</returns>
        public bool ContainsKey(TKey key) => this._prv_Dictionary.Any(x => x.Key.Equals(key));

        /// <summary>
        /// Returns the key/value pair at the given index.
        /// </summary>
        /// <param name="index">The index to look at.</param>
        /// <returns>The key/value pair at the given index.</returns>
        public KeyValuePair<TKey, TValue> GetPairByIndex(int index)
        {
            try
            {
                // No lock is taken, because this class exposes no member that changes the pairs
                // after construction.
                return this._prv_Dictionary[index];
            }
            catch (ArgumentOutOfRangeException e)
            {
                // Maps the list's ArgumentOutOfRangeException to IndexOutOfRangeException and
                // keeps the original as InnerException. With Count 2, only 0 and 1 are valid.
                throw new IndexOutOfRangeException("Index was outside the index bounds of the collection.", e);
            }
        }

        /// <summary>
        /// Returns the key/value pair for the given key.
        /// </summary>
        /// <param name="key">The key to lookup.</param>
        /// <returns>The found key/value pair.</returns>
        public KeyValuePair<TKey, TValue> GetPairByKey(TKey key)
        {
            try
            {
                // Single throws InvalidOperationException for both no match and several matches.
                // Both cases become KeyNotFoundException.
                return this._prv_Dictionary.Single(x => x.Key.Equals(key));
            }
            catch (InvalidOperationException e)
            {
                // A null key is concatenated as an empty string, so the message ends at the colon.
                throw new KeyNotFoundException("No key/value pair found with key of: " + key, e);
            }
        }

        /// <summary>
        /// Tries to return the key/value pair for the given key.
        /// </summary>
        /// <param name="key">The key to lookup.</param>
        /// <param name="value">Returns the found key/value if true.</param>
        /// <returns>True if key/value exists.</returns>
        public bool TryGetPairByKey(TKey key, [NotNullWhen(true)] out KeyValuePair<TKey, TValue>? value)
        {
            // SingleOrDefault yields the default pair on a miss and throws, uncaught, if two pairs
            // share the key.
            var found = this._prv_Dictionary.SingleOrDefault(x => x.Key.Equals(key));
            // A miss is detected as the default pair, so a stored pair whose key and value are
            // both defaults, e.g. (0, 0), reports false.
            if (found.Equals(default(KeyValuePair<TKey, TValue>)))
            {
                value = null;
                return false;
            }
            value = found;
            return true;
        }

        /// <summary>
        /// Returns the key/value pair for the given key or null if the key cannot be found.
        /// </summary>
        /// <param name="key">The key to lookup.</param>
        /// <returns>The found key/value pair or null.</returns>
        public KeyValuePair<TKey, TValue>? GetPairByKeyOrNull(TKey key) => this.TryGetPairByKey(key, out var pair) ? pair : null;

        /// <summary>
        /// Gets the index of the pair with the given key.
        /// </summary>
        /// <param name="key">The key of the item to look for.</param>
        /// <returns>The index of the pair.</returns>
        public int GetIndexOfKey(TKey key) => this.GetIndexOfKeyOrDefault(key) ?? throw new KeyNotFoundException("No key/value pair found with key of: " + key);

        /// <summary>
        /// Gets the index of the pair with the given key.
        /// </summary>
        /// <param name="key">The key of the item to look for.</param>
        /// <returns>The index of the pair or null if the key does not exist in the dictionary.</returns>
        public int? GetIndexOfKeyOrDefault(TKey key)
        {
            // The int? cast makes a miss give Index null instead of 0. A null stored key never
            // matches. For keys [x, y], key y gives 1 and key z gives null.
            var position = this._prv_Dictionary.Select((x, i) => (Index: (int?)i, Item: x)).SingleOrDefault(x => x.Item.Key?.Equals(key) == true);
            return position.Index;
        }

        /// <summary>
        /// Returns the value of the pair at the given index.
        /// </summary>
        /// <returns>The value of the item.</returns>
        public TValue ByIndex(int index) => this.GetPairByIndex(index).Value;

        /// <summary>
        /// Returns the value of the pair at the given key.
        /// </summary>
        /// <returns>The value of the item.</returns>
        public TValue ByKey(TKey key) => this.GetPairByKey(key).Value;

        /// <summary>
        /// Tries to return the value for the given key.
        /// </summary>
        /// <param name="key">The key to lookup.</param>
        /// <param name="value">Returns the found value if true.</param>
        /// <returns>True if the key exists.</returns>
        public bool TryByKey(TKey key, [NotNullWhen(true)] out TValue? value)
        {
            if (this.TryGetPairByKey(key, out var pair))
            {
                // The first .Value unwraps the nullable pair, and the second takes the pair's
                // value.
                value = pair.Value.Value;
                return true;
            }
            // On a miss, value is null for reference types and the zero value for value types.
            value = default;
            return false;
        }

        /// <summary>
        /// Returns the value or the default value if the key is not found.
        /// </summary>
        public TValue? ByKeyOrDefault(TKey key) => this.ByKeyOrFallback(key, default);

        /// <summary>
        /// Returns the value or a fallback value if the key is not found.
        /// </summary>
        /// <param name="key">The key to lookup.</param>
        /// <param name="fallback">The value to return if the key is not found.</param>
        /// <returns>The found value or the provided fallback value.</returns>
        public TValue? ByKeyOrFallback(TKey key, TValue? fallback) => this.TryByKey(key, out TValue? found) ? found : fallback;

        /// <summary>
        /// Returns each key-value pair in the dictionary.
        /// </summary>
        public override IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            // Yields straight from the stored list with no snapshot, unlike OrderedDictionary,
            // because the pairs do not change after construction.
            foreach (var pair in this._prv_Dictionary)
                yield return pair;
        }
    }
}
