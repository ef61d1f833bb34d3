/*
 * Gives an implementing type a Guid through its Uuid property.
 */
#region

using System;

#endregion

namespace GeneralShared.Collections
{
    public interface IUuid
    {
        Guid Uuid { get; }
    }
}
