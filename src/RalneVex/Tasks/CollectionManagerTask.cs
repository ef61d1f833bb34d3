/*
 * Builds the mappings a tag form edits from the resolver's current tags and a list of tag
 * templates. There is one mapping per template, and the tags no template names are grouped into
 * attributes. Refresh rebuilds both collections in place, so anyone holding Mappings or Attributes
 * sees the new contents. The constructor runs it once, and each mapping is handed this task and
 * Refresh itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using RalneVex.Composer;
using GeneralShared.Collections;
using GeneralShared.OrchestrateShared;
using VelreLio.Pools;
using VelreLio.Resolver;

namespace RalneVex.Tasks;

internal class CollectionManagerTask
{
    private readonly MessageSpecificationResolver _resolver;
    private readonly IList<GetterMappingPool> _mappings;

    internal TagTemplateConfigurationList Templates { get; }

    internal MessageSpecificationResolver Resolver => _resolver;

    internal IList<GetterMappingPool> Mappings => _mappings;

    internal KeyedList<Guid, GlobalAttrComp> Attributes { get; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal CollectionManagerTask(TagTemplateConfigurationList templates, MessageSpecificationResolver resolver)
    {
        Templates = templates;
        _resolver = resolver;
        _mappings = new List<GetterMappingPool>();
        Attributes = new KeyedList<Guid, GlobalAttrComp>(static x => x.Id);
        // Templates and the resolver must be set before this call, because Refresh reads both.
        Refresh();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal void Refresh()
    {
        var tags = _resolver.Info.Tags();
        // One mapping per template, with the case's tag of the same Uuid when it has one.
        _mappings.Clear();
        foreach (var template in Templates.Items)
            _mappings.Add(new GetterMappingPool(template, tags.FirstOrDefault(x => x.Uuid == template.Uuid), null, this, Refresh));
        // The case's tags that no template names, grouped under the Uuid they are linked to.
        Attributes.TryRemoveCollectionByKey(Attributes.Select(static x => x.Id).ToList());
        foreach (var tag in tags.Where(x => Templates.Items.All(t => t.Uuid != x.Uuid)))
        {
            // Tags with a linked Uuid share that attribute, and the others get one keyed by their
            // own Uuid.
            var id = tag.LinkedUuid() ?? tag.Uuid;
            // The first tag seen for an id names the attribute. Later tags with the same id only
            // add mappings.
            var attribute = Attributes.ByKeyOrAdd(id, () => new GlobalAttrComp(id, tag.Display));
            attribute.Mappings.Add(new GetterMappingPool(tag, tag, attribute, this, Refresh));
        }
    }
}
