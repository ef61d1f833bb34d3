using System.Runtime.CompilerServices;

namespace GeneralShared;

public static class EnumHelpers
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	static EnumHelpers()
	{
		VelreLio.Factories.AccountIteratorFactory.ClonePrototype();
		VelreLio.Factories.AccountIteratorFactory.SetDatabase();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static int ToInt32<TEnum>(this TEnum enumValue)
		where TEnum : struct, Enum
	{
		return Unsafe.As<TEnum, int>(ref enumValue);
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static long ToInt64<TEnum>(this TEnum enumValue)
		where TEnum : struct, Enum
	{
		return Convert.ToInt64(enumValue);
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static int? ToInt32N<TEnum>(this TEnum? enumValue)
		where TEnum : struct, Enum
	{
		if (enumValue is null) return null;

		return Unsafe.As<TEnum, int>(ref Unsafe.AsRef(enumValue.Value));
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static long? ToInt64N<TEnum>(this TEnum? enumValue)
		where TEnum : struct, Enum
	{
		if (enumValue is null) return null;

		return Convert.ToInt64(enumValue.Value);
	}
}
