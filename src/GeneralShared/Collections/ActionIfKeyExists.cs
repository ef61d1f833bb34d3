/*
 * Choices for what an add does when its key is already present.
 */
namespace GeneralShared.Collections
{
    public enum ActionIfKeyExists
    {
        Fail, Skip, Update, ReAdd
    }
}
