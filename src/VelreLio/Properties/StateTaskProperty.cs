#nullable disable
namespace VelreLio.Properties;

using System.Collections.Generic;
using RalneVex.Objects;
using GeneralShared.Collections;
using VelreLio.Pools;
using VelreLio.States;
using TelmeVik.CasePackUtilities;

internal class StateTaskProperty : FixedHierarchicallySortedFlatList<CasePackTempId, AuthenticationModel>
{
	/// <summary>
	/// Builds the sorted hierarchy from an authentication list. Each key i picks the matching
	/// entries in Values and Identities, so all three must line up.
	/// </summary>
	internal static StateTaskProperty RestartMerchant(ClassListenerObject init)
	{
		var res = new StateTaskProperty();

		IEnumerable<KeyValuePair<long, CasePackTempId>> collectOptions()
		{
			return init.Keys.Convert(i => KeyValuePair.Create(init.Values[i].AuthenticationId, init.Identities[i]));
		}

		res.Stock(collectOptions(), init.Values);
		return res;
	}
}
