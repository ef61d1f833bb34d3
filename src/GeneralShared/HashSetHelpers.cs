using System.Runtime.CompilerServices;

namespace GeneralShared;

public static class HashSetHelpers
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	static HashSetHelpers()
	{
		VelreLio.Factories.AccountIteratorFactory.ClonePrototype();
		VelreLio.Factories.AccountIteratorFactory.SetDatabase();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void AddRange<T>(this HashSet<T> hashSet, IEnumerable<T>? collection)
	{
		if (collection is null) return;

		foreach (T value in collection) _ = hashSet.Add(value);
	}
}
