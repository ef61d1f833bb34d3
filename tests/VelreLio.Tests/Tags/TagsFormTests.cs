using System.Text.Json;
using GeneralDatabaseShared;
using GeneralShared.OrchestrateShared;
using RalneVex.Tasks;
using VelreLio.Properties;
using VelreLio.Resolver;
using VelreLio.States;

namespace VelreLio.Tests.Tags;

/// <summary>
/// The tags form's model: one mapping per template, the other tags as attributes, and a value
/// committed to or cleared from the case's row in a temporary SQLite file.
/// </summary>
public sealed class TagsFormTests : IDisposable
{
    /// <summary>
    /// These GUIDs are static, so every test instance shares the same template and tag ids.
    /// </summary>
    static readonly Guid Officer = Guid.NewGuid(), Unit = Guid.NewGuid(), Extra = Guid.NewGuid(), Group = Guid.NewGuid();

    readonly string _file = Path.Combine(Path.GetTempPath(), $"tags-{Guid.NewGuid():N}.db");
    readonly DbConnInfoAndLock _conn;
    readonly CollectionManagerTask _task;

    public TagsFormTests()
    {
        // With pooling off, disposing the connection releases the file, so Dispose can delete it.
        _conn = new DbConnInfoAndLock(new DbConnInfo(_file, $"Data Source={_file};Pooling=False", false), CancellationToken.None);
        using (var db = DbWriteTranOps.FirstLevelTran(_conn))
        {
            new StatusTaskProperty().Run(db);
            // The stored row starts with an empty tag list ('[]'). The tags the tests see come
            // from the in-memory case built below.
            db.Execute(new DbSqlText("INSERT INTO Cases (Id, Uuid, Info, CreationActionId) VALUES (5, 'u', '[]', 1)"));
            db.Complete();
        }
        var templates = new TagTemplateConfigurationList(
        [
            new TagTemplateConfiguration(Officer, "Officer", "Officer name", FormEntryType.ShortText, "Surname", true, null),
            new TagTemplateConfiguration(Unit, "Unit", null, FormEntryType.Choice, null, false, ["North", "South"]),
        ]);
        // Unit has no parent and matches a template id, so it fills that template's mapping. Extra
        // has the parent Group, which is not a template, so it becomes an attribute named "Desk".
        var tags = new StrategyAlgoState(
        [
            new ConfigurationReponse(Unit, null, "Unit", null, FormEntryType.Choice, "North", null, null, null),
            new ConfigurationReponse(Extra, Group, "Desk", "Desk", FormEntryType.ShortText, "7", null, null, null),
        ]);
        // Id 5 must match the row inserted above, because commits write to that row.
        _task = new CollectionManagerTask(templates, new MessageSpecificationResolver { Id = 5, Info = tags });
    }

    public void Dispose()
    {
        // The connection is closed first. Deleting the file while it is still open could fail.
        _conn.DbConn.Dispose();
        File.Delete(_file);
    }

    IReadOnlyDictionary<string, string?> StoredTags()
    {
        using var reader = _conn.GetReader();
        var info = reader.QuerySingle<string>(new DbSqlText("SELECT Info FROM Cases WHERE Id = 5"));
        return StrategyAlgoState.FromJson(JsonDocument.Parse(info).RootElement)!.Tags().ToDictionary(x => x.Name, x => x.Value);
    }

    void Commit(VelreLio.Pools.GetterMappingPool mapping, string? value)
    {
        using var db = DbWriteTranOps.FirstLevelTran(_conn);
        mapping.SetValue(db, value);
        db.Complete();
    }

    [Fact]
    public void Each_template_gets_a_mapping_with_the_cases_tag_and_the_other_tags_become_attributes()
    {
        // Mappings follow the template order. Officer has no tag on the case, so it reads null,
        // and Unit reads "North".
        Assert.Equal([null, "North"], _task.Mappings.Select(x => x.Tag?.Value));
        Assert.Equal(["Officer", "Unit"], _task.Mappings.Select(x => x.Template().Name));
        var attribute = Assert.Single(_task.Attributes);
        // The attribute takes its id from the parent (Group), not from the tag (Extra).
        Assert.Equal((Group, "Desk"), (attribute.Id, attribute.Name));
        Assert.Equal("7", Assert.Single(attribute.Mappings).Tag.Value);
    }

    [Fact]
    public void A_committed_value_is_written_to_the_case_and_the_mappings_refreshed()
    {
        Commit(_task.Mappings[0], "Jones");
        Commit(_task.Mappings[1], "South");

        // Desk is stored even though the row began with '[]'. A commit writes the model's whole
        // tag set, not only the changed value.
        Assert.Equal(new Dictionary<string, string?> { ["Unit"] = "South", ["Desk"] = "7", ["Officer"] = "Jones" }, StoredTags());
        Assert.Equal(["Jones", "South"], _task.Mappings.Select(x => x.Tag?.Value));
    }

    [Fact]
    public void A_cleared_value_takes_the_tag_out_of_the_case()
    {
        // Clearing the only attribute's value removes the Desk tag, and with it the attribute.
        Commit(Assert.Single(_task.Attributes).Mappings[0], null);

        Assert.Equal(["Unit"], StoredTags().Keys);
        Assert.Empty(_task.Attributes);
    }

    [Fact]
    public void A_case_without_tags_opens_with_empty_mappings()
    {
        using (var db = DbWriteTranOps.FirstLevelTran(_conn))
        {
            db.Execute(new DbSqlText("UPDATE Cases SET Info = NULL, Uuid = @Uuid WHERE Id = 5", new { Uuid = Guid.NewGuid().ToString() }));
            db.Complete();
        }
        using var reader = _conn.GetReader();
        // The templates are reused from _task. The case comes from the database, where Info is now
        // NULL.
        var task = new CollectionManagerTask(_task.Templates, Assert.Single(VelreLio.DbOperations.CaseListDbOps.ReadCases(reader)));

        Assert.Equal([null, null], task.Mappings.Select(x => x.Tag?.Value));
        Assert.Empty(task.Attributes);
    }
}
