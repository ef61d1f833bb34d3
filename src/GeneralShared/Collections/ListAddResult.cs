/*
 * Results of an add: Added, or one matching Skip, Update or ReAdd.
 */
namespace GeneralShared.Collections
{
    public enum ListAddResult
    {
        Added, Skipped, Updated, ReAdded
    }
}
