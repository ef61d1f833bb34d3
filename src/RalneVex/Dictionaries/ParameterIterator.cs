namespace RalneVex.Dictionaries;

/// <summary>
/// MethodIterator's parameter source; its members come with MethodIterator's constructor.
/// </summary>
internal class ParameterIterator
{
}
