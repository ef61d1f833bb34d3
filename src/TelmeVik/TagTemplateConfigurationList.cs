namespace GeneralShared.OrchestrateShared;

/// <summary>
/// The tag templates a customer configuration lists, in their configured order.
/// </summary>
public class TagTemplateConfigurationList
{
    public IReadOnlyList<TagTemplateConfiguration> Items { get; }

    public TagTemplateConfigurationList(IReadOnlyList<TagTemplateConfiguration> items) => Items = items;
}
