namespace GeneralShared.Resources;

/// <summary>
/// What each of PathOps' filename checks says when it fails.
/// </summary>
public static class ExceptionStrings
{
    public const string PathOps_FilenameNotNull = "The filename must not be null.";
    public const string PathOps_FilenameMustHaveLetters = "The filename must not be empty or only whitespace.";
    public const string PathOps_FilenameMustNotOnlyInvalidCharacters = "The filename must not consist only of invalid characters.";
    public const string PathOps_FilenameTooLong = "The filename is {0} characters long; at most {1} are allowed.";
    public const string PathOps_FilenameInvalidCharacter = "The filename contains the invalid character '{0}'.";
}

public static class ValidationExceptionStrings
{
    public const string PathOps_FilenameCannotEndWithDot = "The filename must not end with a dot.";
    public const string PathOps_FilenameBlacklisted = "The filename '{0}' is reserved by the system.";
}
