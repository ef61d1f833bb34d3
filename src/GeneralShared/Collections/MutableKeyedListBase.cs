using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace GeneralShared.Collections
{
    /// <summary>
    /// A mutable list of keys with associated values.
    /// </summary>
    /// <typeparam name="TKey">The data type of the key.</typeparam>
    /// <typeparam name="T">The data type of the value.</typeparam>
    public abstract class MutableKeyedListBase<TKey, T> : KeyedListBase<TKey, T>, IKeyedList<TKey, T>
    {
        /// <summary>
        /// The items are kept in backing, each under the key that keyRetriever gives it.
        /// </summary>
        protected MutableKeyedListBase(Func<T, TKey> keyRetriever, IOrderedDictionary<TKey, T> backing) : base(keyRetriever, backing) { }

        /// <summary>
        /// Pairs each item with the key that GetKey derives from it. The key is taken once, when
        /// the pair is built, not on each lookup.
        /// </summary>
        private KeyValuePair<TKey, T> ToPair(T item) => new KeyValuePair<TKey, T>(this.GetKey(item), item);
        /// <summary>
        /// Applies ToPair to every item in the range, so the backing's AddRange receives
        /// key/value pairs rather than raw items.
        /// </summary>
        private IEnumerable<KeyValuePair<TKey, T>> ToPairs(IEnumerable<T> items) => items.Select(this.ToPair);

        /// <summary>
        /// Adds a value to the list, providing expicit details if the key already exists in the list.
        /// </summary>
        /// <param name="value">The value to add.</param>
        /// <param name="ifExists">What to do if the key already exists. Can Return Added, Skipped, Updated or ReAdded; Fail throws ArgumentException.</param>
        /// <returns>The result of adding to the list.</returns>
        public ListAddResult Add(T value, ActionIfKeyExists ifExists) => this.Backing.Add(this.ToPair(value), ifExists);

        /// <summary>
        /// Adds a value to the list.  Throws ArgumentException if key already exists in list.
        /// </summary>
        /// <param name="value">The value to add.</param>
        /// <returns>The result of adding to the list.</returns>
        public ListAddResult AddOrFail(T value) => this.Add(value, ActionIfKeyExists.Fail);

        /// <summary>
        /// Adds a value to the list.  Does nothing if key already exists in the list.
        /// </summary>
        /// <param name="value">The value to add.</param>
        /// <returns>The result of adding to the list.</returns>
        public ListAddResult AddOrSkip(T value) => this.Add(value, ActionIfKeyExists.Skip);

        /// <summary>
        /// Adds a value to the list.  Updates the in list value if the key already exists.
        /// </summary>
        /// <param name="value">The value to add.</param>
        /// <returns>The result of adding to the list.</returns>
        public ListAddResult AddOrUpdate(T value) => this.Add(value, ActionIfKeyExists.Update);

        /// <summary>
        /// Adds a value to the list.  Removes the value from the list if it already exists and then adds it at the end of the list.
        /// </summary>
        /// <param name="value">The value to add.</param>
        /// <returns>The result of adding to the list.</returns>
        public ListAddResult AddOrReAdd(T value) => this.Add(value, ActionIfKeyExists.ReAdd);

        /// <summary>
        /// Adds a collection of values to the list, providing explicit details if a key already exists in the list.
        /// </summary>
        /// <param name="collection">The collection of items to add.</param>
        /// <param name="ifExists">What to do if the key already exists. Can Return Added, Skipped, Updated or ReAdded; Fail throws ArgumentException.</param>
        /// <returns>The result of adding to the list.</returns>
        public void AddRange(IEnumerable<T> collection, ActionIfKeyExists ifExists) => this.Backing.AddRange(this.ToPairs(collection), ifExists);

        /// <summary>
        /// Adds a collection of values to the list.  Throws ArgumentException if any keys already exist in the list.
        /// </summary>
        /// <param name="collection">The collection of items to add.</param>
        /// <returns>The result of adding to the list.</returns>
        public void AddRangeOrFail(IEnumerable<T> collection) => this.AddRange(collection, ActionIfKeyExists.Fail);

        /// <summary>
        /// Adds a collection of values to the list.  Does nothing if any keys already exist in the list.
        /// </summary>
        /// <param name="collection">The collection of items to add.</param>
        /// <returns>The result of adding to the list.</returns>
        public void AddRangeOrSkip(IEnumerable<T> collection) => this.AddRange(collection, ActionIfKeyExists.Skip);

        /// <summary>
        /// Adds a collection to the list.  Updates the in list values if the keys already exist.
        /// </summary>
        /// <param name="collection">The collection of items to add.</param>
        /// <returns>The result of adding to the list.</returns>
        public void AddRangeOrUpdate(IEnumerable<T> collection) => this.AddRange(collection, ActionIfKeyExists.Update);

        /// <summary>
        /// Adds a collection of values to the list.  Removes the values from the list if they already exist and then adds them at the end of the list.
        /// </summary>
        /// <param name="collection">The collection of items to add.</param>
        /// <returns>The result of adding to the list.</returns>
        public void AddRangeOrReAdd(IEnumerable<T> collection) => this.AddRange(collection, ActionIfKeyExists.ReAdd);

        /// <summary>
        /// Removes a value from the list by it's key.
        /// </summary>
        /// <param name="key">The key of the value to remove.  True if value was removed or false if it did not exist.</param>
        public bool TryRemoveByKey(TKey key) => this.Backing.TryRemoveByKey(key);

        /// <summary>
        /// Removes a collection of values from the list by their keys.
        /// </summary>
        /// <param name="keys">The collection of keys to remove.</param>
        public void TryRemoveCollectionByKey(IEnumerable<TKey> keys) => this.Backing.TryRemoveCollectionByKey(keys);

        /// <summary>
        /// Removes a value from the list.  It must be the same object instance so that GetHashCode and Equals return equal results.
        /// </summary>
        /// <param name="item">The item to remove.  True if the value was removed or false if it did not exist.</param>
        public bool TryRemoveByItem(T item) => this.Backing.TryGetPairByKey(this.GetKey(item), out var pair) && Equals(pair.Value.Value, item) && this.Backing.TryRemoveByKey(pair.Value.Key);

        /// <summary>
        /// Removes a collection of values from the list.
        /// </summary>
        /// <param name="items">The collection of items to remove.</param>
        public void TryRemoveCollectionByItem(IEnumerable<T> items)
        {
            foreach (var item in items)
                this.TryRemoveByItem(item);
        }


        /// <summary>
        /// Try and get the value stored at the given key.  If the key does not exist then add the value from the provided constructor.
        /// </summary>
        /// <param name="key">The key to get from the list.</param>
        /// <param name="creator">The constructor to use in the case of the key not existing.</param>
        /// <returns>The value stored in the item or the newly created value.</returns>
        public T ByKeyOrAdd(TKey key, Func<T> creator)
        {
            // The lookup and the add are two separate calls, so another writer can add the same
            // key in between. Wrap the call in LockedFunc on the thread-safe list to make the two
            // steps one.
            if (this.TryByKey(key, out T? item))
                return item;
            else
            {
                // creator runs only on a miss. The created item must produce the same key through
                // GetKey, because the list derives the key from the item, not from the key
                // argument.
                item = creator();
                // Uses ActionIfKeyExists.Fail, so a key that appeared between the check and the
                // add is never overwritten.
                this.AddOrFail(item);
                return item;
            }
        }

        /// <summary>
        /// Makes a list that has a fixed count.  Makes a clone of the existing data.
        /// </summary>
        /// <returns>The new fixed list.</returns>
        public FixedKeyedList<TKey, T> MakeFixedClone() => FixedKeyedList<TKey, T>.MakeClone(this);

        private TKey KeyOf(T item) => this.GetKey(item);
    }
}
