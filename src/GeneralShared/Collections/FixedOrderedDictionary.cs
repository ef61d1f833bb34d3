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
        public static FixedOrderedDictionary<TKey, TValue> MakeClone(IOrderedDictionaryBase<TKey, TValue> dictionaryToClone, CollectionOptions? options = null) => new FixedOrderedDictionary<TKey, TValue>(dictionaryToClone, options);

        /// <summary>
        /// Creates a dictionary of the given pairs; ifExists decides what a repeated key does.
        /// </summary>
        public FixedOrderedDictionary(IEnumerable<KeyValuePair<TKey, TValue>> collection, ActionIfKeyExists ifExists = ActionIfKeyExists.Fail, IEqualityComparer<TKey>? comparer = null, CollectionOptions? options = null) : base(collection, ifExists, comparer, options) { }

        /// <summary>
        /// Creates a dictionary from any items, taking each key and value through the selectors. A
        /// repeated key gets the value that onDuplicate makes from the key and the value already stored.
        /// </summary>
        public FixedOrderedDictionary(IEnumerable<KeyValuePair<TKey, TValue>> collection, IEqualityComparer<TKey>? comparer, Func<KeyValuePair<TKey, TValue>, TKey> keySelector, Func<KeyValuePair<TKey, TValue>, TValue> valueSelector, Func<TKey, TValue, TValue> onDuplicate, CollectionOptions? options = null)
            : base(null!, ActionIfKeyExists.Fail, comparer, options)
        {
            foreach (var item in collection)
            {
                var key = keySelector(item);
                this.AddUnlocked(new KeyValuePair<TKey, TValue>(key, this.TryByKeyUnlocked(key, out var stored) ? onDuplicate(key, stored) : valueSelector(item)), ActionIfKeyExists.Update);
            }
        }

        private FixedOrderedDictionary(IOrderedDictionaryBase<TKey, TValue> dictionaryToClone, CollectionOptions? options) : base(dictionaryToClone, options) { }

        /// <summary>
        /// Returns the number of items in the dictionary.
        /// </summary>
        public int Count => this.MainList.Count;

        /// <summary>
        /// Returns a copy of the pairs in the dictionary.
        /// </summary>
        /// <returns>The copied pairs.</returns>
        public IReadOnlyList<KeyValuePair<TKey, TValue>> GetList() => this.MainList.ToList();

        /// <summary>
        /// Returns a copy of all the keys in the dictionary.
        /// </summary>
        public IReadOnlyList<TKey> Keys => this.MainList.Select(x => x.Key).ToList();

        /// <summary>
        /// Returns a copy of all the values in the dictionary.
        /// </summary>
        public IReadOnlyList<TValue> Values => this.MainList.Select(x => x.Value).ToList();

        /// <summary>
        /// Returns whether an item exists in the dictionary, by its key.
        /// </summary>
        /// <param name="key">The key of the item to search for.</param>
        /// <returns>True if the key exists in the dictionary.</returns>
        public bool ContainsKey(TKey key) => this.ContainsKeyUnlocked(key);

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
                return this.MainList[index];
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
            // A missing key throws KeyNotFoundException; a null key is concatenated as an empty
            // string, so the message ends at the colon.
            return this.GetPairByKeyUnlocked(key);
        }

        /// <summary>
        /// Tries to return the key/value pair for the given key.
        /// </summary>
        /// <param name="key">The key to lookup.</param>
        /// <param name="value">Returns the found key/value if true.</param>
        /// <returns>True if key/value exists.</returns>
        public bool TryGetPairByKey(TKey key, [NotNullWhen(true)] out KeyValuePair<TKey, TValue>? value)
        {
            // The key is found through the comparer, so a stored pair holding default values is
            // found like any other.
            return this.TryGetPairByKeyUnlocked(key, out value);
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
            // A miss gives null instead of 0. For keys [x, y], key y gives 1 and key z gives null.
            return this.GetIndexOfKeyOrDefaultUnlocked(key);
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
            foreach (var pair in this.MainList)
                yield return pair;
        }
    }
}
