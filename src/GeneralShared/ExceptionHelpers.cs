using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Text;

namespace GeneralShared;

public static class ExceptionHelpers
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static bool _showFullError = true;

	[MethodImpl(MethodImplOptions.NoInlining)]
	static ExceptionHelpers()
	{
		VelreLio.Factories.AccountIteratorFactory.ClonePrototype();
		VelreLio.Factories.AccountIteratorFactory.SetDatabase();
	}

	/// <summary>
	/// Indicates whether BestMessage gives the messages of the whole exception chain; true unless
	/// turned off, then BestMessage gives the exception's full text.
	/// </summary>
	public static bool ShowFullError
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get => _showFullError;
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_showFullError = value;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string BestMessage(this Exception originalException, bool singleLine = false)
	{
		if (ShowFullError)
		{
			StringBuilder output = new();
			// The list runs from the first inner exception to the deepest, with originalException
			// last.
			IReadOnlyList<Exception> allExceptions = originalException.AllInnerExceptionsAndSelf();

			for (int index = 0; index < allExceptions.Count - 1; index++)
			{
				if (index == 0)
				{
					output.Append(singleLine ? $"{originalException.Message} with inner exception: {allExceptions[index].Message}" : $"{originalException.Message}{Environment.NewLine}with inner exception: {allExceptions[index].Message}");

					if (index + 1 < allExceptions.Count - 1)
						output.Append($" with inner exception: ");
				}
				else
				{
					Exception currentInnerException = allExceptions[index];
					Exception nextInnerException = allExceptions[index + 1];

					output.Append($"{currentInnerException.Message}{(nextInnerException == originalException ? "" : " with inner exception: ")}");
				}
			}

			if (allExceptions.Count > 1)
				output.Append(singleLine ? $". " : $".");
			else
				output.Append(originalException.Message);

			return output.ToString();
		}

		// This is the single place where the production Exception.Message is to be created to reduce duplication. If all code follows this, each non-internal exception point should only call one non-internal method for the message.

		return originalException.ToString();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static IReadOnlyList<Exception> AllInnerExceptions(this Exception originalException, bool includeSelf)
	{
		// With no inner exception and includeSelf false, the result is an empty list.
		List<Exception> output = new();
		Exception? innerException = originalException.InnerException;

		while (innerException != null)
		{
			output.Add(innerException);

			innerException = innerException.InnerException;
		}

		// The original goes at the end, not the front: for A wrapping B wrapping C, includeSelf
		// gives B, C, A.
		if (includeSelf) output.Add(originalException);

		return output;
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static IReadOnlyList<Exception> AllInnerExceptionsExceptSelf(this Exception originalException)
	{
		return originalException.AllInnerExceptions(false);
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static IReadOnlyList<Exception> AllInnerExceptionsAndSelf(this Exception originalException)
	{
		return originalException.AllInnerExceptions(true);
	}
}
