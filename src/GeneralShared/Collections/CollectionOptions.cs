namespace GeneralShared.Collections;

public class CollectionOptions
{
    public CollectionOptions()
    {
        
    }
    /// <summary>
    /// new CollectionOptions() binds to the parameterless constructor, not this one. Either way
    /// both settings keep their defaults.
    /// </summary>
    public CollectionOptions(string? friendlyListName = null, bool showKeyOnError = false)
    {
        FriendlyListName = friendlyListName;
        ShowKeyOnError = showKeyOnError;
    }

    /// <summary>
    /// A user-friendly name for a list (key-values list, or string not empty list) that will be
    /// reported on error, if one is found that contains an invalid or empty value
    /// </summary>
    public string? FriendlyListName { get; init; }
    public bool ShowKeyOnError { get; init; }

    /// <summary>
    /// Lets a plain string stand for options, naming the list and leaving ShowKeyOnError false.
    /// </summary>
    public static implicit operator CollectionOptions(string friendlyListName) =>
        new(friendlyListName);
}
