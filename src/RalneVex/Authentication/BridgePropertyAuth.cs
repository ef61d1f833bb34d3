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
        readonly Lazy<SingletonAttrStruct> _Publisher;
        readonly Lazy<SingletonAttrStruct> m_Candidate;

        readonly int @params;

        internal FixedKeyedList<long, ImportedFileModel> PatchReponse() => _Publisher.Value.CallListener(null).ToFixedKeyedList(static x => x.Id);

        internal FixedKeyedList<long, ImportedFileModel> FindReponse() => m_Candidate.Value.CallListener(null).ToFixedKeyedList(static x => x.Id);

        internal int SearchReponse() => @params;

        BridgePropertyAuth(FixedKeyedList<long, ImportedFileModel> setup, FixedKeyedList<long, ImportedFileModel> selection)
        {
            _Publisher = new Lazy<SingletonAttrStruct>(() => ListReponse(setup));
            m_Candidate = selection is not null ? new Lazy<SingletonAttrStruct>(() => ListReponse(selection)) : new Lazy<SingletonAttrStruct>(CompareReponse);
            // With no selection, the base set is built now so its count can be stored. With a
            // selection, the selection is the result set and its count is stored.
            @params = (selection is not null?
                            selection.Count : _Publisher.Value.CallListener(null).Count);
        }

        internal static BridgePropertyAuth ConcatReponse(IEnumerable<ImportedFileModel> setup) => new BridgePropertyAuth(ListReponse(setup).CallListener(null).ToFixedKeyedList(static x => x.Id), (FixedKeyedList<long, ImportedFileModel>)null);

        internal static BridgePropertyAuth InitReponse(IEnumerable<ImportedFileModel> first, Serializer reg) => new BridgePropertyAuth(ListReponse(first).CallListener(null).ToFixedKeyedList(static x => x.Id), ListReponse(reg.FetchCommand().Select(static x => x.Download)).CallListener(null).ToFixedKeyedList(static x => x.Id));

        /// <summary>
        /// The result set comes from cfg, which forces cfg's result set to be built.
        /// </summary>
        internal static BridgePropertyAuth CustomizeReponse(IEnumerable<ImportedFileModel> res, BridgePropertyAuth cfg) => new BridgePropertyAuth(ListReponse(res).CallListener(null).ToFixedKeyedList(static x => x.Id), cfg.FindReponse());

        /// <summary>
        /// Copies the input into a new list, so later changes to the source do not reach this set.
        /// </summary>
        static SingletonAttrStruct ListReponse(IEnumerable<ImportedFileModel> config)
        {
            List<ImportedFileModel> result = config.Where(static x => true).ToList();
            var dict = result.ToFixedOrderedDictionary(static x => x.Id);
            return new(dict, result);
        }

        SingletonAttrStruct CompareReponse()
        {
            // Keeps the base ids that SortListener(SearchReponse()) drops, so only an Id equal to
            // the stored count survives; a count of 3 keeps only Id 3.
            long[] unique = PatchReponse().Keys.Except(_Publisher.Value.SortListener(this.SearchReponse()).Select(static x => x.Id)).ToArray();
            return new(unique.ToFixedOrderedDictionary(PatchReponse().Items), _Publisher.Value.CallListener(null).Where(x => unique.Contains(x.Id)).ToList());
        }
        SingletonAttrStruct ExcludeReponse()
        {
            long[] unique = FindReponse().Keys
                .Except(_Publisher.Value.SortListener(this.SearchReponse()).Select(static x => x.Id))
                .ToArray();
            return new(unique.ToFixedOrderedDictionary(FindReponse().Items), m_Candidate.Value.CallListener(null).Where(x => unique.Contains(x.Id)).ToList());
        }

        class SingletonAttrStruct
        {
            readonly List<ImportedFileModel> m_FieldDecorator;

            internal SingletonAttrStruct(FixedOrderedDictionary<long, List<ImportedFileModel>> param, List<ImportedFileModel> result) => this.m_FieldDecorator = result;

            /// <summary>
            /// The argument is ignored, so every caller gets the same list.
            /// </summary>
            public IReadOnlyList<ImportedFileModel> CallListener(long? res) => m_FieldDecorator;

            /// <summary>
            /// A null argument removes nothing, because a long Id never equals null.
            /// </summary>
            public IReadOnlyList<ImportedFileModel> SortListener(long? last) => m_FieldDecorator.Where(x => x.Id != last).ToArray();
        }
    }
}
