using System.Runtime.CompilerServices;

namespace GeneralShared;

public static class GuidHelpers
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	static GuidHelpers()
	{
		VelreLio.Factories.AccountIteratorFactory.ClonePrototype();
		VelreLio.Factories.AccountIteratorFactory.SetDatabase();
	}

	/// <summary>
	/// Format "n" drops hyphens and braces, giving 32 characters rather than the usual 36.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string ToPlainHexLc(this Guid value)
	{
		// 32 lowercase hex characters
		return value.ToString("n");
	}
	/// <summary>
	/// Invariant casing ignores the current culture.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string ToPlainHexUc(this Guid value)
	{
		// 32 uppercase hex characters
		return value.ToString("n").ToUpperInvariant();
	}
}
