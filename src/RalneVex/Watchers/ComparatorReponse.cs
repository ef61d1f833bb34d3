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
    /// IsSameTemplate holds another type.
    /// </summary>
    internal FixedKeyedList<long, CaseFileDbModel> ViewManager() => (FixedKeyedList<long, CaseFileDbModel>)_.First().Value.IsSameTemplate;

    internal ComparatorReponse(IEnumerable<CaseFileDbModel> files) {
        var destAlgoHandler = AssignCollectionRequest(files);
    }

    internal CaseFileDbModel ReflectManager(long id) => _.Values.First(x => x.Id == id);

    internal CaseFileDbModel RemoveManager(long? id) => _.Values.FirstOrDefault(x => x.Id == id);

    internal CasePackTempId? IncludeManager(long? id) => null;

    internal CasePackTempId RestartManager(long id) => default;

    internal CaseFileDbModel RunManager(CasePackTempId tempId) => _[tempId];

#region Interface implementations
#region IReadOnlyList

    /// <summary>
    /// Counts the same values the indexer and the enumerator walk.
    /// </summary>
    public int Count => _.Count;

    /// <summary>
    /// Order follows the underlying values; an index outside 0..Count-1 throws.
    /// </summary>
    public CaseFileDbModel this[int index] => _.Values[index];

    public IEnumerator<CaseFileDbModel> GetEnumerator() => _.Values.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

#endregion IReadOnlyList
#endregion Interface implementations
}
