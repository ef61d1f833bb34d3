namespace GeneralShared;

/// <summary>
/// A plain failure with a message, thrown where no more specific exception type fits.
/// </summary>
public class BasicException(string message) : Exception(message);
