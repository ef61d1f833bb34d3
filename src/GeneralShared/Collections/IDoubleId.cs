/*
 * Gives an item both a long Id and, through IUuid, a Guid.
 */
namespace GeneralShared.Collections
{
    public interface IDoubleId : IUuid
    {
        long Id { get; }
    }
}
