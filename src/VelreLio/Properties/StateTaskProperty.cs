#nullable disable
namespace VelreLio.Properties;

using System.Collections.Generic;
using System.Linq;
using RalneVex.Objects;
using GeneralShared.Collections;
using VelreLio.Pools;
using VelreLio.States;
using TelmeVik.CasePackUtilities;

internal class StateTaskProperty : FixedHierarchicallySortedFlatList<CasePackTempId, AuthenticationModel>
{
	/// <summary>
	/// Builds the sorted hierarchy from the imported packs. Each key i is a pack's Id: it sorts the
	/// pack and is its temp id, and ParentPackId is the parent's, so Keys and Values must line up.
	/// </summary>
	internal static StateTaskProperty FromImportedPacks(ClassListenerObject packs)
	{
		var res = new StateTaskProperty();

		IEnumerable<KeyValuePair<long, CasePackTempId>> collectOptions()
		{
			return packs.Keys.Select(i => KeyValuePair.Create(i, new CasePackTempId(i)));
		}

		res.Stock(collectOptions(), packs.Values.Select(x => new AuthenticationModel(new(x.Id), CasePackTempId.FromNullable(x.ParentPackId), x.Info)));
		return res;
	}
}
