/*
 * Keeps key/value pairs in insertion order while still finding them by key: a list holds the pairs
 * in order and a dictionary maps each key to its pair's index in that list. Each add, update and
 * removal goes through the Unlocked helpers, which change both structures together so each key's
 * stored index matches its pair's place in the list. The helpers take no lock of their own, and
 * the derived dictionaries supply enumeration and wrap these helpers. A lookup by key is one hash
 * lookup, while a removal shifts the later pairs and rewrites their indexes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace GeneralShared.Collections
{
    public abstract class OrderedDictionaryBase<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>> where TKey : notnull
    {
        /// <summary>
        /// Used only to name the list and to decide whether to show the key in the duplicate-key
        /// error; it may be null.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly CollectionOptions? m_Options;

        /// <summary>
        /// Used to build the key map, so two keys this comparer calls equal count as one key.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IEqualityComparer<TKey> m_Comparer;


        /// <summary>
        /// Pairs in insertion order; a pair's index here is the value stored for its key in
        /// KeyToIndexDict.
        /// </summary>
        protected readonly List<KeyValuePair<TKey, TValue>> MainList;
        /// <summary>
        /// Maps each key to its pair's index in MainList; both hold the same number of entries as
        /// long as changes go through the Unlocked helpers.
        /// </summary>
        protected readonly Dictionary<TKey, int> KeyToIndexDict;

        /// <summary>
        /// The object the derived dictionaries lock while they read or change the pairs.
        /// </summary>
        protected readonly object SyncRoot = new();

        public abstract IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator();

        public CollectionOptions? Options { [MethodImpl(MethodImplOptions.NoInlining)] get => m_Options; }

        public IEqualityComparer<TKey> Comparer { [MethodImpl(MethodImplOptions.NoInlining)] get => m_Comparer; }

        /// <summary>
        /// Copies the source's pairs in their order and reuses its comparer, with Fail passed as
        /// the rule for a repeated key.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected OrderedDictionaryBase(IOrderedDictionaryBase<TKey, TValue> dictionaryToClone, CollectionOptions? options = null)
            : this(dictionaryToClone.GetList(), ActionIfKeyExists.Fail, dictionaryToClone.Comparer, options)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected OrderedDictionaryBase(IEnumerable<KeyValuePair<TKey, TValue>> collection, ActionIfKeyExists ifExists, IEqualityComparer<TKey>? comparer, CollectionOptions? options = null)
        {
            m_Options = options;
            // With no comparer given, keys are compared by the default equality comparer for TKey.
            m_Comparer = comparer ?? EqualityComparer<TKey>.Default;
            MainList = new List<KeyValuePair<TKey, TValue>>();
            // The key map shares the chosen comparer, so lookups and duplicate checks agree with
            // Comparer.
            KeyToIndexDict = new Dictionary<TKey, int>(m_Comparer);
            // A null collection gives an empty dictionary instead of an error.
            if (collection != null)
                AddRangeUnlocked(collection, ifExists);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected ListAddResult AddUnlocked(KeyValuePair<TKey, TValue> pair, ActionIfKeyExists ifExists)
        {
            // A new key is mapped to MainList.Count, the index the pair takes once appended, so
            // the map entry and the list stay in step.
            if (!KeyToIndexDict.TryGetValue(pair.Key, out var index))
            {
                KeyToIndexDict.Add(pair.Key, MainList.Count);
                MainList.Add(pair);
                return ListAddResult.Added;
            }
            switch (ifExists)
            {
                // Skip leaves the stored pair, its value and its position unchanged.
                case ActionIfKeyExists.Skip:
                    return ListAddResult.Skipped;
                // Update keeps the pair's place in the list and only swaps in the new value.
                case ActionIfKeyExists.Update:
                    // The stored key stays, so the key map still holds the same key object.
                    MainList[index] = new KeyValuePair<TKey, TValue>(MainList[index].Key, pair.Value);
                    return ListAddResult.Updated;
                // ReAdd moves the pair to the end: with keys a, b, c at 0, 1, 2, re-adding a
                // removes it, shifting b to 0 and c to 1, then appends a with the new key and
                // value at index 2.
                case ActionIfKeyExists.ReAdd:
                    TryRemoveByKeyUnlocked(pair.Key);
                    KeyToIndexDict.Add(pair.Key, MainList.Count);
                    MainList.Add(pair);
                    return ListAddResult.ReAdded;
                default:
                    // The message names the list through the options, and shows the key only when
                    // they ask for it.
                    var listName = m_Options?.FriendlyListName ?? "the collection";
                    throw new ArgumentException(m_Options?.ShowKeyOnError == true
                        ? $"An item with the key {pair.Key} already exists in {listName}."
                        : $"An item with the same key already exists in {listName}.");
            }
        }

        /// <summary>
        /// Adds pairs one at a time in the source's order, so a later pair meets ifExists against
        /// earlier ones; if one throws, the pairs before it stay added.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void AddRangeUnlocked(IEnumerable<KeyValuePair<TKey, TValue>> collection, ActionIfKeyExists ifExists)
        {
            foreach (var pair in collection)
                AddUnlocked(pair, ifExists);
        }

        /// <summary>
        /// Returns false and changes nothing when the key is absent.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool TryRemoveByKeyUnlocked(TKey key)
        {
            if (!KeyToIndexDict.Remove(key, out var index))
                return false;
            // Example: with a, b, c at 0, 1, 2, removing a leaves b and c at 0 and 1, and the loop
            // below rewrites their map entries; the work grows with the number of pairs after the
            // removed one.
            MainList.RemoveAt(index);
            // Every pair after the removed one moves up a place.
            for (var i = index; i < MainList.Count; i++)
                KeyToIndexDict[MainList[i].Key] = i;
            return true;
        }

        /// <summary>
        /// Keys that are absent are passed over without error.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void TryRemoveCollectionByKeyUnlocked(IEnumerable<TKey> keys)
        {
            foreach (var key in keys)
                TryRemoveByKeyUnlocked(key);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected int CountUnlocked()
        {
            return MainList.Count;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected IReadOnlyList<KeyValuePair<TKey, TValue>> GetListUnlocked()
        {
            // Returns a new array, so later changes to the dictionary do not show in the result.
            return MainList.ToArray();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected IReadOnlyList<TKey> GetKeysUnlocked()
        {
            // Builds a new list of the keys in insertion order.
            return MainList.ConvertAll(x => x.Key);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected IReadOnlyList<TValue> GetValuesUnlocked()
        {
            // Builds a new list of the values in insertion order.
            return MainList.ConvertAll(x => x.Value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool ContainsKeyUnlocked(TKey key)
        {
            return KeyToIndexDict.ContainsKey(key);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected KeyValuePair<TKey, TValue> GetPairByIndexUnlocked(int index)
        {
            // The unsigned cast turns a negative index into a very large number, so -1 fails the
            // same check as an index equal to Count.
            if ((uint)index >= (uint)MainList.Count)
                throw new IndexOutOfRangeException("Index was outside the index bounds of the collection.");
            return MainList[index];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected KeyValuePair<TKey, TValue> GetPairByKeyUnlocked(TKey key)
        {
            // An absent key throws KeyNotFoundException from GetIndexOfKeyUnlocked before the list
            // is read.
            return MainList[GetIndexOfKeyUnlocked(key)];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected KeyValuePair<TKey, TValue>? GetPairByKeyOrNullUnlocked(TKey key)
        {
            // Returns null instead of throwing when the key is absent.
            return KeyToIndexDict.TryGetValue(key, out var index) ? MainList[index] : null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected int GetIndexOfKeyUnlocked(TKey key)
        {
            return GetIndexOfKeyOrDefaultUnlocked(key) ?? throw new KeyNotFoundException("No key/value pair found with key of: " + key);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected int? GetIndexOfKeyOrDefaultUnlocked(TKey key)
        {
            return KeyToIndexDict.TryGetValue(key, out var index) ? index : null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool TryByKeyUnlocked(TKey key, [NotNullWhen(true)] out TValue? value)
        {
            if (KeyToIndexDict.TryGetValue(key, out var index))
            {
                value = MainList[index].Value!;
                return true;
            }
            value = default;
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MaybeNull]
        protected TValue ByKeyOrFallbackUnlocked([DisallowNull] TKey key, TValue fallback)
        {
            // The fallback is returned only when the key is absent; a stored value is returned as
            // it is.
            return TryByKeyUnlocked(key, out var value) ? value : fallback;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void ClearUnlocked()
        {
            MainList.Clear();
            KeyToIndexDict.Clear();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool TryGetPairByKeyUnlocked(TKey key, [NotNullWhen(true)] out KeyValuePair<TKey, TValue>? value)
        {
            // A null result from the lookup means the key is absent, which makes this return
            // false.
            value = GetPairByKeyOrNullUnlocked(key);
            return value != null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
