using System.Collections.Generic;

namespace GeneralShared {
    /// <summary>
    /// Queue helpers.
    /// </summary>
    public static class QueueHelpers {
        /// <summary>
        /// Add the <paramref name="collection"/> into <paramref name="queue"/>.
        /// </summary>
        /// <param name="queue">The queue to add into.</param>
        /// <param name="collection">The collection to add.</param>
        /// <returns>The supplied queue.</returns>
        public static Queue<T> EnqueueRange<T>(this Queue<T> queue, IEnumerable<T> collection)
            => queue.Obj(a => collection.Do(a.Enqueue));
    }
}
