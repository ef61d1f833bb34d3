namespace RalneVex.Dictionaries;

/// <summary>
/// MethodIterator's token source; its members come with MethodIterator's constructor.
/// </summary>
internal class TokenIterator
{
}
