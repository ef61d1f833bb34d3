/*
 * Groups tag mappings under one id and display name. The id and name are fixed at construction,
 * and the mapping list starts empty; callers add to it through Mappings.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using VelreLio.Pools;

namespace RalneVex.Composer;

internal class GlobalAttrComp
{
    private readonly Guid _id;
    private readonly string _name;
    private readonly IList<GetterMappingPool> _mappings;

    internal Guid Id => _id;

    internal string Name => _name;

    internal IList<GetterMappingPool> Mappings => _mappings;

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal GlobalAttrComp(Guid id, string name)
    {
        _id = id;
        _name = name;
        _mappings = new List<GetterMappingPool>();
    }
}
