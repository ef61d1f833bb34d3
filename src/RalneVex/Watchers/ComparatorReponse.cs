/*
 * Wraps case files as a read-only list and numbers them with temp ids in the given order. The
 * constructor builds one Id-keyed list and stores it, shared, beside every file in an ordered
 * dictionary keyed by temp id. Lookups by database Id scan the entries one by one, and lookups by
 * temp id go through ByKey. The list view and enumeration read Values, which builds a new list on
 * each call.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using GeneralShared.Collections;

using VelreLio;
using VelreLio.Models;

using TelmeVik.CasePackUtilities;




namespace RalneVex.Watchers;

internal partial class ComparatorReponse :
        IReadOnlyList<CaseFileDbModel>
{

    /// <summary>
    /// First throws on an empty collection, and the cast throws InvalidCastException if
    /// AllById holds another type.
    /// </summary>
    internal FixedKeyedList<long, CaseFileDbModel> FilesById() => (FixedKeyedList<long, CaseFileDbModel>)_Files.First().Value.AllById;

    internal ComparatorReponse(IEnumerable<CaseFileDbModel> files) {
        this._Files = NumberFiles(files);
    }

    /// <summary>
    /// Throws InvalidOperationException when no file has that Id; ByIdOrDefault returns null
    /// instead.
    /// </summary>
    internal CaseFileDbModel ById(long id) => _Files.Values.First(x => x.Id == id);

    internal CaseFileDbModel ByIdOrDefault(long? id) => _Files.Values.FirstOrDefault(x => x.Id == id);

    /// <summary>
    /// The cast to nullable makes FirstOrDefault return null, not a default temp id, when no file
    /// matches.
    /// </summary>
    internal CasePackTempId? TempIdOrDefault(long? id) => _Files.Where(x => x.Value.File.Id == id).Select(static x => (CasePackTempId?)x.Key).FirstOrDefault();

    internal CasePackTempId TempIdOf(long id) => _Files.First(x => x.Value.File.Id == id).Key;

    internal CaseFileDbModel ByTempId(CasePackTempId tempId) => _Files[tempId];

    /// <summary>
    /// The files under temp ids 1, 2, 3… in the order given; every entry holds the same files keyed
    /// by Id.
    /// </summary>
    private readonly TempIdFiles _Files;

    private static TempIdFiles NumberFiles(IEnumerable<CaseFileDbModel> files)
    {
        FixedKeyedList<long, CaseFileDbModel> byId = files.ToFixedKeyedList(static x => x.Id);
        // Index i is zero-based, so the first file gets temp id 1.
        return new(byId.Select((x, i) => KeyValuePair.Create(new CasePackTempId(i + 1), new TempIdFile(x, byId))));
    }

    private sealed record TempIdFile(CaseFileDbModel File, IKeyedListBase<long, CaseFileDbModel> AllById);

    private sealed class TempIdFiles(IEnumerable<KeyValuePair<CasePackTempId, TempIdFile>> files) : FixedOrderedDictionary<CasePackTempId, TempIdFile>(files)
    {
        internal new IReadOnlyList<CaseFileDbModel> Values => base.Values.Select(static x => x.File).ToList();

        internal CaseFileDbModel this[CasePackTempId tempId] => ByKey(tempId).File;
    }

#region Interface implementations
#region IReadOnlyList

    public int Count => _Files.Count;

    /// <summary>
    /// Each call rebuilds the Values list, so indexing costs time linear in Count.
    /// </summary>
    public CaseFileDbModel this[int index] => _Files.Values[index];

    public IEnumerator<CaseFileDbModel> GetEnumerator() => _Files.Values.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

#endregion IReadOnlyList
#endregion Interface implementations
}
