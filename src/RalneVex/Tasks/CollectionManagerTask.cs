using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using RalneVex.Composer;
using GeneralShared.Collections;
using GeneralShared.OrchestrateShared;
using VelreLio.Pools;
using VelreLio.Resolver;

namespace RalneVex.Tasks;

/// <summary>
/// Both fields are readonly, so only the lists' contents can change after construction.
/// </summary>
internal class CollectionManagerTask
{
    private readonly MessageSpecificationResolver _resolver;
    private readonly IList<GetterMappingPool> _mappings;

    internal TagTemplateConfigurationList Templates { get; }

    internal MessageSpecificationResolver Resolver => _resolver;

    /// <summary>
    /// Returns the field itself, so changes made through this property change the task's own list.
    /// </summary>
    internal IList<GetterMappingPool> Mappings => _mappings;

    internal KeyedList<Guid, GlobalAttrComp> Attributes { get; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal CollectionManagerTask(TagTemplateConfigurationList templates, MessageSpecificationResolver resolver) { }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal void Refresh() { }
}
