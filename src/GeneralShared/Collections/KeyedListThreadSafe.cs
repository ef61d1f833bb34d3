using System;
using System.Collections.Generic;
using System.Linq;

namespace GeneralShared.Collections
{
    /// <summary>
    /// A list of keys with associated values.  Same as KeyedList but is thread safe.
    /// </summary>
    /// <typeparam name="TKey">The data type of the key.</typeparam>
    /// <typeparam name="T">The data type of the value.</typeparam>
    public partial class KeyedListThreadSafe<TKey, T> : MutableKeyedListBase<TKey, T>
    {
        /// <summary>
        /// Creates a clone of an existing IKeyedListBase
        /// </summary>
        /// <param name="listToClone">The collection to clone.</param>
        /// <returns>The new IKeyedList</returns>
        public static KeyedListThreadSafe<TKey, T> MakeClone(IKeyedListBase<TKey, T> listToClone, CollectionOptions? options = null) => new KeyedListThreadSafe<TKey, T>(listToClone.KeyRetriever, listToClone.Select(x => new KeyValuePair<TKey, T>(listToClone.KeyRetriever(x), x)), listToClone.GetBackingDictionary().Comparer, options);

        /// <summary>
        /// Creates a list of the given items, each stored under the key that keyRetriever gives it.
        /// </summary>
        /// <param name="keyRetriever">Gives the key of an item.</param>
        /// <param name="collection">The items, in order; none when null.</param>
        /// <param name="ifExists">What a repeated key does.</param>
        /// <param name="comparer">Compares the keys; the default comparer when null.</param>
        /// <param name="options">The collection options.</param>
        public KeyedListThreadSafe(Func<T, TKey> keyRetriever, IEnumerable<T>? collection = null, ActionIfKeyExists ifExists = ActionIfKeyExists.Fail, IEqualityComparer<TKey>? comparer = null, CollectionOptions? options = null)
            : this(keyRetriever, collection?.Select(x => new KeyValuePair<TKey, T>(keyRetriever(x), x)), comparer, options, ifExists) { }

        private KeyedListThreadSafe(Func<T, TKey> keyRetriever, IEnumerable<KeyValuePair<TKey, T>>? pairs, IEqualityComparer<TKey>? comparer, CollectionOptions? options, ActionIfKeyExists ifExists = ActionIfKeyExists.Fail)
            : base(keyRetriever, new OrderedDictionaryThreadSafe<TKey, T>(pairs, ifExists, comparer, options)) { }

        /// <summary>
        /// The lock of the backing dictionary, which every member of the list goes through, so a
        /// locked action also holds off all the others.
        /// </summary>
        private object SyncRoot => ((OrderedDictionaryThreadSafe<TKey, T>)this.Backing).m_SyncRoot;

        /// <summary>
        /// Executes an action after locking the thread.
        /// </summary>
        /// <param name="action">Action to execute.</param>
        public void LockedAction(Action action)
        {
            // Holds the lock on SyncRoot for the whole action, so several calls made inside
            // it happen as one step for any other code that locks the same object. C# locks are
            // reentrant, so nested locking calls on this thread do not deadlock.
            lock (this.SyncRoot)
                action();
        }

        /// <summary>
        /// Executes a function after locking the thread.
        /// </summary>
        /// <param name="op">Function to execute.</param>
        /// <returns>The result of the function.</returns>
        public TResult LockedFunc<TResult>(Func<TResult> op)
        {
            // The result is produced under the lock but used after the lock is released, so a
            // returned reference to shared state is no longer guarded.
            lock (this.SyncRoot)
                return op();
        }
    }
}
