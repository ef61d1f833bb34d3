/*
 * Keeps two lazily built snapshots of imported files, a base set and a result set, and hands each
 * out as a list keyed by file Id. The factories copy the input into the base set and pick the
 * result set: a given selection, another instance's result files, or, with no selection, the base
 * files whose Id equals the stored count. The stored count is fixed in the constructor. With no
 * selection, that forces the base set to be built there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelreLio.Models;
using GeneralShared.Collections;
using VelreLio.Shared;

namespace RalneVex.Authentication
{
    internal class BridgePropertyAuth
    {
        readonly Lazy<SingletonAttrStruct> _BaseSet;
        readonly Lazy<SingletonAttrStruct> m_ResultSet;

        readonly int storedCount;

        /// <summary>
        /// Builds a new keyed list on each call, while the snapshot behind it is built only once,
        /// on first use.
        /// </summary>
        internal FixedKeyedList<long, ImportedFileModel> BaseFiles() => _BaseSet.Value.Files(null).ToFixedKeyedList(static x => x.Id);

        internal FixedKeyedList<long, ImportedFileModel> ResultFiles() => m_ResultSet.Value.Files(null).ToFixedKeyedList(static x => x.Id);

        internal int StoredCount() => storedCount;

        BridgePropertyAuth(FixedKeyedList<long, ImportedFileModel> baseFiles, FixedKeyedList<long, ImportedFileModel> selection)
        {
            _BaseSet = new Lazy<SingletonAttrStruct>(() => CopyOf(baseFiles));
            // This Lazy runs no earlier than the first ResultFiles call, after storedCount is set,
            // so DroppedFromBaseSet sees the final count.
            m_ResultSet = selection is not null ? new Lazy<SingletonAttrStruct>(() => CopyOf(selection)) : new Lazy<SingletonAttrStruct>(DroppedFromBaseSet);
            // With no selection, the base set is built now so its count can be stored. With a
            // selection, the selection is the result set and its count is stored.
            storedCount = (selection is not null?
                            selection.Count : _BaseSet.Value.Files(null).Count);
        }

        internal static BridgePropertyAuth FromFiles(IEnumerable<ImportedFileModel> files) => new BridgePropertyAuth(CopyOf(files).Files(null).ToFixedKeyedList(static x => x.Id), null);

        internal static BridgePropertyAuth FromSerializerSelection(IEnumerable<ImportedFileModel> files, Serializer serializer) => new BridgePropertyAuth(CopyOf(files).Files(null).ToFixedKeyedList(static x => x.Id), CopyOf(serializer.IndexedFiles().Select(static x => x.File)).Files(null).ToFixedKeyedList(static x => x.Id));

        /// <summary>
        /// The result set comes from other, which forces other's result set to be built.
        /// </summary>
        internal static BridgePropertyAuth WithResultSetOf(IEnumerable<ImportedFileModel> files, BridgePropertyAuth other) => new BridgePropertyAuth(CopyOf(files).Files(null).ToFixedKeyedList(static x => x.Id), other.ResultFiles());

        /// <summary>
        /// Reads the sequence once into a list, keeping input order, so later reads don't enumerate
        /// the source again.
        /// </summary>
        static SingletonAttrStruct CopyOf(IEnumerable<ImportedFileModel> files)
        {
            List<ImportedFileModel> result = files.ToList();
            var dict = result.ToFixedOrderedDictionary(static x => x.Id);
            return new(dict, result);
        }

        SingletonAttrStruct DroppedFromBaseSet()
        {
            // Keeps the base ids that WithoutId(StoredCount()) drops, so only an Id equal to
            // the stored count survives; a count of 3 keeps only Id 3.
            long[] unique = BaseFiles().Keys.Except(_BaseSet.Value.WithoutId(this.StoredCount()).Select(static x => x.Id)).ToArray();
            // Filtering the base files keeps their base-set order in the result.
            return new(unique.ToFixedOrderedDictionary(BaseFiles().Items), _BaseSet.Value.Files(null).Where(x => unique.Contains(x.Id)).ToList());
        }
        SingletonAttrStruct DroppedFromResultSet()
        {
            // Keeps result ids missing from the base set after the stored-count Id is removed: ids
            // found only in the result, plus the stored-count Id if present. Example: result
            // {2,3,9}, base {1,2,3}, count 3 gives {3,9}.
            long[] unique = ResultFiles().Keys
                .Except(_BaseSet.Value.WithoutId(this.StoredCount()).Select(static x => x.Id))
                .ToArray();
            return new(unique.ToFixedOrderedDictionary(ResultFiles().Items), m_ResultSet.Value.Files(null).Where(x => unique.Contains(x.Id)).ToList());
        }

        class SingletonAttrStruct
        {
            readonly List<ImportedFileModel> m_Files;

            internal SingletonAttrStruct(FixedOrderedDictionary<long, List<ImportedFileModel>> byId, List<ImportedFileModel> files) => this.m_Files = files;

            /// <summary>
            /// Ignores id and returns the stored list itself, not a copy.
            /// </summary>
            public IReadOnlyList<ImportedFileModel> Files(long? id) => m_Files;

            /// <summary>
            /// Returns a new array of every file whose Id differs from id.
            /// </summary>
            public IReadOnlyList<ImportedFileModel> WithoutId(long? id) => m_Files.Where(x => x.Id != id).ToArray();
        }
    }
}
