using System;
using System.Collections.Generic;

namespace GeneralShared.Collections
{
    /// <summary>
    /// The plain mutable keyed list: items in insertion order, each found by the key its selector
    /// gives.
    /// </summary>
    public partial class KeyedList<TKey, T> : MutableKeyedListBase<TKey, T> where TKey : notnull
    {
        public KeyedList(Func<T, TKey> keySelector, CollectionOptions? options = null)
            : base(keySelector, new OrderedDictionary<TKey, T>(Array.Empty<KeyValuePair<TKey, T>>(), options))
        {
        }
    }
}
