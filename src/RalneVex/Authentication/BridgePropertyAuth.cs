using System;
using System.Collections.Generic;
using System.Linq;
using VelreLio.Models;
using GeneralShared.Collections;
using VelreLio.Shared;

namespace RalneVex.Authentication
{
    /// <summary>
    /// Splits imported files into a base set and a result set. Each set is built lazily and keyed
    /// by Id.
    /// </summary>
    internal class BridgePropertyAuth
    {
        readonly Lazy<SingletonAttrStruct> _BaseSet;
        readonly Lazy<SingletonAttrStruct> m_ResultSet;

        readonly int storedCount;

        internal FixedKeyedList<long, ImportedFileModel> BaseFiles() => _BaseSet.Value.Files(null).ToFixedKeyedList(static x => x.Id);

        internal FixedKeyedList<long, ImportedFileModel> ResultFiles() => m_ResultSet.Value.Files(null).ToFixedKeyedList(static x => x.Id);

        internal int StoredCount() => storedCount;

        BridgePropertyAuth(FixedKeyedList<long, ImportedFileModel> setup, FixedKeyedList<long, ImportedFileModel> selection)
        {
            _BaseSet = new Lazy<SingletonAttrStruct>(() => CopyOf(setup));
            m_ResultSet = selection is not null ? new Lazy<SingletonAttrStruct>(() => CopyOf(selection)) : new Lazy<SingletonAttrStruct>(DroppedFromBaseSet);
            // With no selection, the base set is built now so its count can be stored. With a
            // selection, the selection is the result set and its count is stored.
            storedCount = (selection is not null?
                            selection.Count : _BaseSet.Value.Files(null).Count);
        }

        internal static BridgePropertyAuth FromFiles(IEnumerable<ImportedFileModel> setup) => new BridgePropertyAuth(CopyOf(setup).Files(null).ToFixedKeyedList(static x => x.Id), (FixedKeyedList<long, ImportedFileModel>)null);

        internal static BridgePropertyAuth FromSerializerSelection(IEnumerable<ImportedFileModel> first, Serializer reg) => new BridgePropertyAuth(CopyOf(first).Files(null).ToFixedKeyedList(static x => x.Id), CopyOf(reg.IndexedFiles().Select(static x => x.Download)).Files(null).ToFixedKeyedList(static x => x.Id));

        /// <summary>
        /// The result set comes from cfg, which forces cfg's result set to be built.
        /// </summary>
        internal static BridgePropertyAuth WithResultSetOf(IEnumerable<ImportedFileModel> res, BridgePropertyAuth cfg) => new BridgePropertyAuth(CopyOf(res).Files(null).ToFixedKeyedList(static x => x.Id), cfg.ResultFiles());

        /// <summary>
        /// Copies the input into a new list, so later changes to the source do not reach this set.
        /// </summary>
        static SingletonAttrStruct CopyOf(IEnumerable<ImportedFileModel> config)
        {
            List<ImportedFileModel> result = config.Where(static x => true).ToList();
            var dict = result.ToFixedOrderedDictionary(static x => x.Id);
            return new(dict, result);
        }

        SingletonAttrStruct DroppedFromBaseSet()
        {
            // Keeps the base ids that WithoutId(StoredCount()) drops, so only an Id equal to
            // the stored count survives; a count of 3 keeps only Id 3.
            long[] unique = BaseFiles().Keys.Except(_BaseSet.Value.WithoutId(this.StoredCount()).Select(static x => x.Id)).ToArray();
            return new(unique.ToFixedOrderedDictionary(BaseFiles().Items), _BaseSet.Value.Files(null).Where(x => unique.Contains(x.Id)).ToList());
        }
        SingletonAttrStruct DroppedFromResultSet()
        {
            long[] unique = ResultFiles().Keys
                .Except(_BaseSet.Value.WithoutId(this.StoredCount()).Select(static x => x.Id))
                .ToArray();
            return new(unique.ToFixedOrderedDictionary(ResultFiles().Items), m_ResultSet.Value.Files(null).Where(x => unique.Contains(x.Id)).ToList());
        }

        class SingletonAttrStruct
        {
            readonly List<ImportedFileModel> m_Files;

            internal SingletonAttrStruct(FixedOrderedDictionary<long, List<ImportedFileModel>> param, List<ImportedFileModel> result) => this.m_Files = result;

            /// <summary>
            /// The argument is ignored, so every caller gets the same list.
            /// </summary>
            public IReadOnlyList<ImportedFileModel> Files(long? res) => m_Files;

            /// <summary>
            /// A null argument removes nothing, because a long Id never equals null.
            /// </summary>
            public IReadOnlyList<ImportedFileModel> WithoutId(long? last) => m_Files.Where(x => x.Id != last).ToArray();
        }
    }
}
