using System.Collections.Generic;
using System.Linq;

namespace GeneralShared.Collections
{
    /// <summary>
    /// A read-only flat list whose items are stocked in the order of their sort ids, so an item
    /// stocked under a lower id (a parent) comes before the items under higher ones.
    /// </summary>
    public class FixedHierarchicallySortedFlatList<TKey, T> : IReadOnlyList<T>
    {
        private List<KeyValuePair<TKey, T>> m_Items = new();

        public T this[int index] => m_Items[index].Value;

        public int Count => m_Items.Count;

        public IReadOnlyList<TKey> Keys => m_Items.Select(static x => x.Key).ToList();

        /// <summary>
        /// Pairs each sort id and key with the value at the same position, then orders by sort id.
        /// </summary>
        public void Stock(IEnumerable<KeyValuePair<long, TKey>> sortIdsAndKeys, IEnumerable<T> values)
            => m_Items = sortIdsAndKeys.Zip(values, static (k, v) => (k.Key, Pair: KeyValuePair.Create(k.Value, v)))
                .OrderBy(static x => x.Key).Select(static x => x.Pair).ToList();

        public IEnumerator<T> GetEnumerator() => m_Items.Select(static x => x.Value).GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
