using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;

namespace GeneralShared.Collections
{
    /// <summary>
    /// A simple dictionary with generic key value pairs.
    /// </summary>
    /// <typeparam name="TKey">The data type of the key.</typeparam>
    /// <typeparam name="TValue">The data type of the value.</typeparam>
    public partial class OrderedDictionary<TKey, TValue> : OrderedDictionaryBase<TKey, TValue>, IOrderedDictionary<TKey, TValue>
    {
        /// <summary>
        /// Creates a clone of an existing IOrderedDictionaryBase
        /// </summary>
        /// <param name="dictionaryToClone">The collection to clone.</param>
        /// <returns>The new IOrderedDictionary</returns>
        public static OrderedDictionary<TKey, TValue> MakeClone(IOrderedDictionaryBase<TKey, TValue> dictionaryToClone, CollectionOptions? options = null) => new OrderedDictionary<TKey, TValue>(dictionaryToClone, options);

        /// <summary>
        /// Creates an empty dictionary.
        /// </summary>
        public OrderedDictionary(IEqualityComparer<TKey>? comparer = null, CollectionOptions? options = null) : base(null!, ActionIfKeyExists.Fail, comparer, options) { }

        /// <summary>
        /// Creates a dictionary of the given pairs; ifExists decides what a repeated key does.
        /// </summary>
        public OrderedDictionary(IEnumerable<KeyValuePair<TKey, TValue>>? collection, ActionIfKeyExists ifExists, IEqualityComparer<TKey>? comparer = null, CollectionOptions? options = null) : base(collection!, ifExists, comparer, options) { }

        private OrderedDictionary(IOrderedDictionaryBase<TKey, TValue> dictionaryToClone, CollectionOptions? options) : base(dictionaryToClone, options) { }

        #region Interface        
        /// <summary>
        /// Returns the number of items in the dictionary.
        /// </summary>
        public int Count => this.MainList.Count;

        /// <summary>
        /// Returns a copy of the current list.  Prevents changes to the underlying ordered dictionary or the current state of the ordered dictionary.
        /// </summary>
        /// <returns>The copied current state of the dictionary.</returns>
        public IReadOnlyList<KeyValuePair<TKey, TValue>> GetList()
        {
            // Copies under the lock so the snapshot is consistent. The returned list is detached
            // from later adds and removes.
            lock (this.SyncRoot)
                return this.MainList.ToList();
        }

        /// <summary>
        /// Returns a copy of all the keys in the dictionary.
        /// </summary>
        public IReadOnlyList<TKey> Keys
        {
            get
            {
                // Projects into a new list while locked, so callers can enumerate the keys while
                // other threads change the dictionary.
                lock (this.SyncRoot)
                    return this.MainList.Select(x => x.Key).ToList();
            }
        }

        /// <summary>
        /// Returns a copy of all the values in the dictionary.
        /// </summary>
        public IReadOnlyList<TValue> Values
        {
            get
            {
                // Same snapshot rule as Keys: the values are copied under the lock, and later
                // changes are not reflected.
                lock (this.SyncRoot)
                    return this.MainList.Select(x => x.Value).ToList();
            }
        }

        /// <summary>
        /// Returns whether an item exists in the list, by its key.
        /// </summary>
        /// <param name="key">The key of the item to search for. Allows null if null is a valid key value within the dictionary.</param>
        /// <returns>True if the key exists in the dictionary or if the key is null and null is a valid key value in the dictionary.</returns>
        public bool ContainsKey(TKey key)
        {
            // Looks the key up through the comparer.
            lock (this.SyncRoot)
                return this.ContainsKeyUnlocked(key);
        }

        /// <summary>
        /// Returns the key/value pair at the given index.
        /// </summary>
        /// <param name="index">The index to look at.</param>
        /// <returns>The key/value pair at the given index.</returns>
        public KeyValuePair<TKey, TValue> GetPairByIndex(int index)
        {
            // Reads under the lock so a concurrent removal cannot shift positions during the read.
            // The index is the zero-based insertion position.
            lock (this.SyncRoot)
                try
                {
                    return this.MainList[index];
                }
                catch (ArgumentOutOfRangeException e)
                {
                    // The list indexer reports a bad index as ArgumentOutOfRangeException. It is
                    // rethrown as IndexOutOfRangeException with the original kept as
                    // InnerException. With Count 3, only 0 to 2 are valid, so -1 or 3 end here.
                    throw new IndexOutOfRangeException("Index was outside the index bounds of the collection.", e);
                }
        }

        /// <summary>
        /// Returns the key/value pair for the given key.
        /// </summary>
        /// <param name="key">The key to lookup. Allows null if null is a valid key value.</param>
        /// <returns>The found key/value pair.</returns>
        public KeyValuePair<TKey, TValue> GetPairByKey(TKey key)
        {
            // A missing key throws KeyNotFoundException; the key is concatenated into the message,
            // so a null key gives a message that ends at the colon.
            lock (this.SyncRoot)
                return this.GetPairByKeyUnlocked(key);
        }

        /// <summary>
        /// Tries to return the key/value pair for the given key.
        /// </summary>
        /// <param name="key">The key to lookup. Allows null if null is a valid key value.</param>
        /// <param name="value">Returns the found key/value if true.</param>
        /// <returns>True if key/value exists.</returns>
        public bool TryGetPairByKey(TKey key, [NotNullWhen(true)] out KeyValuePair<TKey, TValue>? value)
        {
            // The key is found through the comparer, so a stored pair holding default values is
            // found like any other.
            lock (this.SyncRoot)
                return this.TryGetPairByKeyUnlocked(key, out value);
        }

        /// <summary>
        /// Returns the key/value pair for the given key.  Returns null if the key cannot be found. This only works if NULL is not a valid key within the dictionary.
        /// </summary>
        /// <param name="key">The key to lookup. Must be not null.</param>
        /// <returns>The found key/value pair or null if no pair is found.</returns>
        public KeyValuePair<TKey, TValue>? GetPairByKeyOrNull(TKey key) => this.TryGetPairByKey(key, out var result) ? result : (KeyValuePair<TKey, TValue>?)null;

        /// <summary>
        /// Returns the value of the pair at the given index.
        /// </summary>
        /// <returns>The value of the item. Allows null if NULL is a valid value within the dictionary.</returns>
        public TValue ByIndex(int index) => this.GetPairByIndex(index).Value;

        /// <summary>
        /// Returns the value of the pair at the given key.
        /// </summary>
        /// <returns>The value of the item. Allows null if NULL is a valid value within the dictionary.</returns>
        public TValue ByKey(TKey key) => this.GetPairByKey(key).Value;

        /// <summary>
        /// Tries to return the key/value pair for the given key.
        /// </summary>
        /// <param name="key">The key to lookup. Allows null if null is a valid key value.</param>
        /// <param name="value">Returns the found key/value if true.</param>
        /// <returns>True if key/value exists.</returns>
        public bool TryByKey(TKey key, [NotNullWhen(true)] out TValue value)
        {
            // Delegates to TryGetPairByKey, so the same lock applies here.
            if (this.TryGetPairByKey(key, out var result))
            {
                // result is a nullable pair. The first .Value unwraps the Nullable, and the second
                // takes the pair's value.
                value = result.Value.Value;
                return true;
            }
            // On a miss, value is null for reference types and the zero value for value types. The
            // ! only silences the nullability warning.
            value = default!;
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
        /// <param name="fallback">The value to return if the key is not found.  Allows null if null is a valid value.</param>
        /// <returns>The found value or the provided fallback value if no key was found.</returns>
        public TValue? ByKeyOrFallback(TKey key, TValue? fallback)
        {
            // A stored value equal to default is returned as found. Through ByKeyOrDefault it
            // cannot be told apart from a missing key, so use TryByKey when that difference
            // matters.
            return this.TryByKey(key, out TValue? result) ? result : fallback;
        }

        /// <summary>
        /// Makes a dictionary that has a fixed count.  Makes a clone of the existing data.
        /// </summary>
        /// <returns>The new fixed dictionary.</returns>
        public FixedOrderedDictionary<TKey, TValue> MakeFixedClone() => new FixedOrderedDictionary<TKey, TValue>(this.GetList(), ActionIfKeyExists.Fail, this.Comparer, this.Options);

        /// <summary>
        /// Gets the index of the pair with the given key.
        /// </summary>
        /// <param name="key">The key of the item to look for.</param>
        /// <returns>The index of the pair.</returns>
        public int GetIndexOfKey(TKey key)
        {
            var index = this.GetIndexOfKeyOrDefault(key);
            // The nullable index keeps position 0 distinct from not found.
            if (index is null)
                throw new KeyNotFoundException("No key/value pair found with key of: " + key);
            else
                return index.Value;
        }

        /// <summary>
        /// Gets the index of the pair with the given key.
        /// </summary>
        /// <param name="key">The key of the item to look for.</param>
        /// <returns>The index of the pair or null if the key does not exist in the list.</returns>
        public int? GetIndexOfKeyOrDefault(TKey key)
        {
            // The nullable index keeps position 0 distinct from not found. For keys [a, b, c], key
            // b gives 1 and key d gives null.
            lock (this.SyncRoot)
                return this.GetIndexOfKeyOrDefaultUnlocked(key);
        }
        #endregion
        #region Operations
        /// <summary>
        /// Adds a key/value pair to the dictionary.
        /// </summary>
        /// <param name="ifExists">What to do if the key already exists. Can Return Added, Skipped, Updated or ReAdded; Fail throws ArgumentException.</param>
        /// <param name="pair">The key value pair to add.</param>
        /// <returns>The result of adding to the list.</returns>
        public ListAddResult Add(KeyValuePair<TKey, TValue> pair, ActionIfKeyExists ifExists)
        {
            lock (this.SyncRoot)
                return this.AddUnlocked(pair, ifExists);
        }

        /// <summary>
        /// Adds a collection of items to the dictionary.
        /// </summary>
        /// <param name="collection">The key value pair collection to add.</param>
        /// <param name="ifExists">What to do if the key already exists. Can Return Added, Skipped, Updated or ReAdded; Fail throws ArgumentException.</param>
        /// <returns>The result of adding to the list.</returns>
        public void AddRange(IEnumerable<KeyValuePair<TKey, TValue>> collection, ActionIfKeyExists ifExists)
        {
            lock (this.SyncRoot)
                this.AddRangeUnlocked(collection, ifExists);
        }

        /// <summary>
        /// Tries to remove an item from the dictionary if it exists.
        /// </summary>
        /// <param name="key">The key of the item to remove. Allows null if null is a valid key value within the dictionary..</param>
        /// <returns>True if the value was removed or false if it did not exist.</returns>
        public bool TryRemoveByKey(TKey key)
        {
            lock (this.SyncRoot)
                return this.TryRemoveByKeyUnlocked(key);
        }

        /// <summary>
        /// Tries to remove the collection of items from the dictionary if they exist.
        /// </summary>
        /// <param name="keys">The key of the items to remove. Null is allowed within the set if null is a valid key value within the dictionary.</param>
        public void TryRemoveCollectionByKey(IEnumerable<TKey> keys)
        {
            lock (this.SyncRoot)
                this.TryRemoveCollectionByKeyUnlocked(keys);
        }

        /// <summary>
        /// Removes all items from the dictionary.
        /// </summary>
        public void Clear()
        {
            lock (this.SyncRoot)
                this.ClearUnlocked();
        }
        #endregion
        #region Extensions

        /// <summary>
        /// Adds a value to the dictionary.  Throws ArgumentException if key already exists.
        /// </summary>
        /// <param name="pair">The key value pair to add.</param>
        /// <returns>The result of adding to the list.</returns>
        public ListAddResult AddOrFail(KeyValuePair<TKey, TValue> pair) => this.Add(pair, ActionIfKeyExists.Fail);

        /// <summary>
        /// Adds a value to the dictionary.  Does nothing if key already exists.
        /// </summary>
        /// <param name="pair">The key value pair to add.</param>
        /// <returns>The result of adding to the list.</returns>
        public ListAddResult AddOrSkip(KeyValuePair<TKey, TValue> pair) => this.Add(pair, ActionIfKeyExists.Skip);

        /// <summary>
        /// Adds a value to the dictionary.  Updates value if key already exists.  
        /// </summary>
        /// <param name="pair">The key value pair to add.</param>
        /// <returns>The result of adding to the list.</returns>
        public ListAddResult AddOrUpdate(KeyValuePair<TKey, TValue> pair) => this.Add(pair, ActionIfKeyExists.Update);

        /// <summary>
        /// Adds a value to the dictionary.  Updates value if key already exists.  
        /// </summary>
        /// <param name="pair">The key value pair to add.</param>
        /// <returns>The result of adding to the list.</returns>
        public ListAddResult AddOrReAdd(KeyValuePair<TKey, TValue> pair) => this.Add(pair, ActionIfKeyExists.ReAdd);

        /// <summary>
        /// Adds a value to the dictionary.  Provides details on what happened by the result.
        /// </summary>
        /// <param name="ifExists">What to do if the key already exists. Can Return Added, Skipped, Updated or ReAdded; Fail throws ArgumentException.</param>
        /// <param name="key">The key of the item to add. Must be not null or else the method will throw.</param>
        /// <param name="value">The value to add. Allows null if null is a valid value within the dictionary.</param>
        /// <returns>The result of adding to the list.</returns>
        public ListAddResult Add(TKey key, TValue value, ActionIfKeyExists ifExists) => this.Add(new KeyValuePair<TKey, TValue>(key, value), ifExists);

        /// <summary>
        /// Adds a value to the dictionary.  Throws ArgumentException if key already exists.
        /// </summary>
        /// <param name="key">The key of the item to add. Must be not null or else the method will throw.</param>
        /// <param name="value">The value to add. Allows null if null is a valid value within the dictionary.</param>
        /// <returns>The result of adding to the list.</returns>
        public ListAddResult AddOrFail(TKey key, TValue value) => this.AddOrFail(new KeyValuePair<TKey, TValue>(key, value));

        /// <summary>
        /// Adds a value to the dictionary.  Does nothing if key already exists.
        /// </summary>
        /// <param name="key">The key of the item to add. Must be not null or else the method will throw.</param>
        /// <param name="value">The value to add. Allows null if null is a valid value within the dictionary.</param>
        /// <returns>The result of adding to the list.</returns>
        public ListAddResult AddOrSkip(TKey key, TValue value) => this.AddOrSkip(new KeyValuePair<TKey, TValue>(key, value));

        /// <summary>
        /// Adds a value to the dictionary.  Updates value if key already exists.  
        /// </summary>
        /// <param name="key">The key of the item to add. Must be not null or else the method will throw.</param>
        /// <param name="value">The value to add. Allows null if null is a valid value within the dictionary.</param>
        /// <returns>The result of adding to the list.</returns>
        public ListAddResult AddOrUpdate(TKey key, TValue value) => this.AddOrUpdate(new KeyValuePair<TKey, TValue>(key, value));

        /// <summary>
        /// Adds a value to the dictionary.  Updates value if key already exists.  
        /// </summary>
        /// <param name="key">The key of the item to add. Must be not null or else the method will throw.</param>
        /// <param name="value">The value to add. Allows null if null is a valid value within the dictionary.</param>
        /// <returns>The result of adding to the list.</returns>
        public ListAddResult AddOrReAdd(TKey key, TValue value) => this.AddOrReAdd(new KeyValuePair<TKey, TValue>(key, value));

        /// <summary>
        /// Adds a collection to the dictionary.  Throws ArgumentException if key already exists.
        /// </summary>
        /// <param name="collection">The item to add. collection and Values can be null if null is valid for either.</param>
        public void AddRangeOrFail(IEnumerable<KeyValuePair<TKey, TValue>> collection) => this.AddRange(collection, ActionIfKeyExists.Fail);

        /// <summary>
        /// Adds a collection to the dictionary.  Does nothing if key already exists.
        /// </summary>
        /// <param name="collection">The item to add. collection and Values can be null if null is valid for either.</param>
        public void AddRangeOrSkip(IEnumerable<KeyValuePair<TKey, TValue>> collection) => this.AddRange(collection, ActionIfKeyExists.Skip);

        /// <summary>
        /// Adds a collection to the dictionary.  Updates value if key already exists.  
        /// </summary>
        /// <param name="collection">The item to add. collection and Values can be null if null is valid for either.</param>
        public void AddRangeOrUpdate(IEnumerable<KeyValuePair<TKey, TValue>> collection) => this.AddRange(collection, ActionIfKeyExists.Update);

        /// <summary>
        /// Adds a clooection to the dictionary.  Updates value if key already exists.  
        /// </summary>
        /// <param name="collection">The item to add. collection and Values can be null if null is valid for either.</param>
        public void AddRangeOrReAdd(IEnumerable<KeyValuePair<TKey, TValue>> collection) => this.AddRange(collection, ActionIfKeyExists.ReAdd);



        /// <summary>
        /// Try and get the value stored at the given key.  If the key does not exist then add the value from the provided constructor.
        /// </summary>
        /// <param name="key">The key to get from the list.</param>
        /// <param name="creator">The constructor to use in the case of the key not existing.</param>
        /// <returns>The value stored in the item or the newly created value.</returns>
        public TValue ByKeyOrAdd(TKey key, Func<TValue> creator)
        {
            // As with the keyed list, the check and the add are separate calls, so a key added by
            // another thread in between makes AddOrFail throw instead of being overwritten.
            if (this.TryByKey(key, out TValue? item))
                return item;
            else
            {
                item = creator();
                // The key argument is stored with the created value. Unlike the keyed list, the
                // key is not derived from the value.
                this.AddOrFail(key, item);
                return item;
            }
        }
        #endregion
        #region Enumerator
        /// <summary>
        /// Returns each key-value pair in the dictionary.
        /// </summary>
        public override IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            // GetList copies the pairs under the lock, so callers can change the dictionary during
            // a foreach without breaking the enumerator. Because iterators run lazily, the copy is
            // taken on the first MoveNext, and later changes are not seen.
            var list = this.GetList();
            foreach (var item in list)
            {
                yield return item;
            }
        }
        #endregion
    }
}
