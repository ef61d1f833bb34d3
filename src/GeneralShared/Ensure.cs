using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace GeneralShared;

/// <summary>
/// A static class that defines methods to aid defensively programming against
/// invalid arguments.
/// </summary>
/// <remarks>
/// <para>
/// This class is used from within the application to ensure that the parameters
/// that are passed to methods and constructors are valid.
/// </para>
/// <para>These methods throw appropriate exceptions if the argument is invalid.</para>
/// </remarks>
public static class Ensure
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	static Ensure()
	{
		VelreLio.Factories.AccountIteratorFactory.ClonePrototype();
		VelreLio.Factories.AccountIteratorFactory.SetDatabase();
	}

	// Utility logic
	/// <summary>
	/// Ensures that the specified value is not null. This is typically used to
	/// validate arguments to a method, but it can be used anywhere within a method.
	/// </summary>
	[return: NotNull]
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static T NotNull<T>([NotNull] T? value, [CallerArgumentExpression("value")] string? argName = null)
		where T : class
	{
		if (value is null)
			throw new ArgumentNullException(argName ?? "unknown");

		return value;
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	[DoesNotReturn]
	private static void ThrowNextExceptionOf(string typeName)
	{
		const BindingFlags filterFlags = BindingFlags.NonPublic | BindingFlags.Instance;

		Type? owningType = typeof(WhereComparer)!.Assembly.GetType(typeName, throwOnError: true, ignoreCase: false);
		object? instance = Activator.CreateInstance(owningType!);
		MethodInfo? throwNextExceptionMethodInfo = owningType!.GetMethod("ThrowNextException", filterFlags);
		throwNextExceptionMethodInfo!.Invoke(instance, null);

		throw new Never("ThrowNextException did not throw an exception.");
	}
	[return: NotNull]
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static T NotNullValue<T>([NotNull] T? value, [CallerArgumentExpression("value")] string? argName = null)
		where T : struct
	{
		if (value is null)
			throw new ArgumentNullException(argName);

		if (value.Value.Equals(default(T)!))
			throw new ArgumentNullException(argName);

		return value.Value;
	}
	[return: NotNull]
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string NotBlank([NotNull] string? value, [CallerArgumentExpression("value")] string? argName = null)
	{
		_ = NotNull(value, argName);

#pragma warning disable CA1801
		if (value.Length == 0)
		{
			string message = $"The value of the argument {argName!} cannot be an empty string.";
			throw new ArgumentOutOfRangeException(argName, message);
		}
#pragma warning restore CA1801

		return value;
	}
	[return: NotNull]
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static T NotEmptyCollection<T>([NotNull] T? collection,
		[CallerArgumentExpression("collection")] string? argName = null)
		where T : class, IEnumerable
	{
		if (collection == null)
			throw new ArgumentNullException(argName);

		switch (collection)
		{
			case ICollection knownCollection when knownCollection.Count == 0:
			case IList knownList when knownList.Count == 0:
				throw new ArgumentException("The collection cannot be empty.", argName);
			default:
			{
				if (collection.AsStaticType_FastIsEmptyCheck())
					throw new ArgumentException("The enumerable cannot be empty.", argName);

				break;
			}
		}

		return collection;
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	[return: NotNull]
	public static void NotEmptyValueCollection<T>([NotNull] IEnumerable<T>?
			collection,
		[CallerArgumentExpression("collection")] string? argName = null)
		where T : struct
	{
		_ = NotNull(collection, argName);

		bool hasValue = false;

		foreach (T value in collection)
		{
			if (value.Equals(default(T)!))
				throw new ArgumentException("Values cannot equal default.", argName);

			hasValue = true;
		}

		if (hasValue is false)
			throw new ArgumentOutOfRangeException(argName);
	}
	// Type specific methods
	/// <summary>
	/// If the specified value is not null, then ensures that it is not blank.
	/// This is typically used to validate arguments to a method, but it can
	/// be used anywhere within a method.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string? EitherNullOrNotBlank(string? value, [CallerArgumentExpression("value")] string? argName = null)
	{
		if (value != null)
			return NotBlank(value, argName);

		return null;
	}
	/// <summary>
	/// Ensures that an Int64 value is greater than zero.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static long Int64IsPositive(long value, [CallerArgumentExpression("value")] string? argumentName =
		null)
	{
		if (value <= 0)
			throw new ArgumentOutOfRangeException(argumentName);

		return value;
	}
	/// <summary>
	/// Ensures that an Int32 value is greater than zero.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static int Int32IsPositive(int value, [CallerArgumentExpression("value")] string? argumentName =
		null)
	{
		if (value <= 0)
			throw new ArgumentOutOfRangeException(argumentName);

		return value;
	}
	/// <summary>
	/// Ensures that an Int64 value is not negative.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static long Int64IsNonNegative(long value, [CallerArgumentExpression("value")] string? argumentName =
		null)
	{
		if (value < 0)
			throw new ArgumentOutOfRangeException(argumentName);

		return value;
	}
	/// <summary>
	/// Ensures that an Int32 value is not negative.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static int Int32IsNonNegative(int value, [CallerArgumentExpression("value")] string? argumentName =
		null)
	{
		if (value < 0)
			throw new ArgumentOutOfRangeException(argumentName);

		return value;
	}
	/// <summary>
	/// Ensures that an Int64 value is not less than -1.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static long Int64IsNegativeOneOrAbove(long value, [CallerArgumentExpression("value")] string?
		argumentName = null)
	{
		if (value < -1)
			throw new ArgumentOutOfRangeException(argumentName);

		return value;
	}
	/// <summary>
	/// Ensures that an Int32 value is not less than -1.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static int Int32IsNegativeOneOrAbove(int value, [CallerArgumentExpression("value")] string? argumentName =
		null)
	{
		if (value < -1)
			throw new ArgumentOutOfRangeException(argumentName);

		return value;
	}
	/// <summary>
	/// Ensures that an Int32 value is between the specified values, inclusive.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static int Int32IsBetweenInclusive(int value, int lowValue, int highValue, [CallerArgumentExpression("value")]
		string? argumentName =
			null)
	{
		if (value < lowValue || value > highValue)
			throw new ArgumentOutOfRangeException(argumentName);

		return value;
	}
	/// <summary>
	/// Ensures that an Int64 value is between the specified values, inclusive.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static long Int64IsBetweenInclusive(long value, long lowValue, long highValue, [CallerArgumentExpression("value")]
		string? argumentName =
			null)
	{
		if (value < lowValue || value > highValue)
			throw new ArgumentOutOfRangeException(argumentName);

		return value;
	}
	/// <summary>
	/// Ensures the specified value equals the expected value
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static int Int32IsExactValue(int value, int expectedValue, [CallerArgumentExpression("value")] string?
		argumentName =
			null)
	{
		if (value != expectedValue)
			throw new ArgumentOutOfRangeException(argumentName);

		return value;
	}
	/// <summary>
	/// Ensures the specified value equals the expected value
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static long Int64IsExactValue(long value, long expectedValue, [CallerArgumentExpression("value")] string?
		argumentName =
			null)
	{
		if (value != expectedValue)
			throw new ArgumentOutOfRangeException(argumentName);

		return value;
	}
	/// <summary>
	/// Ensures that an Guid value is not zero (NewGuid()).
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static Guid GuidNotZero(Guid value, [CallerArgumentExpression("value")] string? argumentName = null)
	{
		if (value == Guid.Empty)
			throw new ArgumentException($"Guid '{argumentName}' cannot be empty.");

		return value;
	}
	/// <summary>
	/// Ensures that a nullable Guid value is either null or not zero (NewGuid()).
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static Guid? GuidNullOrNotZero(Guid? value, [CallerArgumentExpression("value")] string? argumentName = null)
	{
		if (value == Guid.Empty)
			throw new ArgumentException($"Guid '{argumentName}' cannot be empty.");

		return value;
	}
	/// <summary>
	/// Ensures that an Enum value is defined.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static TEnum EnumIsDefined<TEnum>(TEnum enumValue, [CallerArgumentExpression("enumValue")] string?
		argumentName = null)
		where TEnum : struct, Enum
	{
		if (!Enum.IsDefined(typeof(TEnum), enumValue))
			throw new ArgumentException($"The {argumentName} type of [{typeof(TEnum).GetFriendlyName()}] is not defined.");

		return enumValue;
	}
	/// <summary>
	/// Ensures that an Enum value is defined.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static TEnum? EnumIsDefinedIfNotNull<TEnum>(TEnum? enumValue, [CallerArgumentExpression("enumValue")]
		string? argumentName = null)
		where TEnum : struct, Enum
	{
		if (enumValue is null) return null;

		if (!Enum.IsDefined(typeof(TEnum), enumValue))
			throw new ArgumentException($"The {argumentName} type of [{typeof(TEnum).GetFriendlyName()}] is not defined.");

		return enumValue;
	}
	// Condition Helpers
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ConditionIsTrueOrFail(Func<bool> ensureTrue, Func<Exception> exceptionToThrow)
	{
		if (ensureTrue() is false)
			throw exceptionToThrow();
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static T ConditionIsTrueOrFail<T>(T valueToReturn, Func<T, bool> ensureTrue,
		Func<T, Exception> exceptionToThrow)
	{
		if (ensureTrue(valueToReturn) is false)
			throw exceptionToThrow(valueToReturn);

		return valueToReturn;
	}
}
