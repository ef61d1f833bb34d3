using System.Collections;
using GeneralShared.Collections;

namespace GeneralShared;

/// <summary>
/// Small helpers on any object, sequence or type.
/// </summary>
public static class ObjectHelpers
{
    /// <summary>
    /// Runs the action on the instance and gives the instance back, for chaining.
    /// </summary>
    public static T Obj<T>(this T instance, Action<T> action)
    {
        action(instance);
        return instance;
    }

    /// <summary>
    /// Runs the action on each item in order.
    /// </summary>
    public static void Do<T>(this IEnumerable<T> items, Action<T> action)
    {
        foreach (var item in items)
            action(item);
    }

    /// <summary>
    /// Converts each item, in order, into a new array.
    /// </summary>
    public static T[] OutputArray<TSource, T>(this IEnumerable<TSource> items, Func<TSource, T> converter)
        => items.Select(converter).ToArray();

    /// <summary>
    /// Converts each item, in order, into a fixed keyed list; a repeated key follows ifExists.
    /// </summary>
    public static FixedKeyedList<TKey, T> OutputFixedList<TSource, TKey, T>(this IEnumerable<TSource> items, Func<T, TKey> keyRetriever, Func<TSource, T> converter, IEqualityComparer<TKey>? comparer, ActionIfKeyExists ifExists = ActionIfKeyExists.Fail)
        where TKey : notnull
        => items.TransformToFixedKeyedList(converter, keyRetriever, ifExists, comparer);

    /// <summary>
    /// Whether the sequence has no item; only the first item is asked for.
    /// </summary>
    public static bool AsStaticType_FastIsEmptyCheck<T>(this T collection) where T : IEnumerable
    {
        var enumerator = collection.GetEnumerator();
        try
        {
            return !enumerator.MoveNext();
        }
        finally
        {
            (enumerator as IDisposable)?.Dispose();
        }
    }

    /// <summary>
    /// Joins the items' texts with the separator; each item's ToString() goes through the formatter.
    /// </summary>
    public static string Join<T>(this IEnumerable<T> items, string separator, Func<string, string> formatter)
        => string.Join(separator, items.Select(x => formatter(x?.ToString()!)));

    /// <summary>
    /// The type's name as written in C#, e.g. "Dictionary&lt;String, List&lt;Int32&gt;&gt;" rather than "Dictionary`2".
    /// </summary>
    public static string GetFriendlyName(this Type type)
    {
        if (!type.IsGenericType)
            return type.Name;

        var name = type.Name;
        var tick = name.IndexOf('`');
        return $"{(tick < 0 ? name : name[..tick])}<{string.Join(", ", type.GetGenericArguments().Select(GetFriendlyName))}>";
    }
}
