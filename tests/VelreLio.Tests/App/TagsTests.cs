using System.Text.Json;
using VelreLio.States;
using Xunit;
using static Constants;

namespace VelreLio.Tests.App;

public class TagsTests
{
    private static JsonElement Parse(string json) => JsonDocument.Parse(json).RootElement;

    /// <summary>
    /// The second tag has a null m_HubReponse and no m_CheckReponse.
    /// </summary>
    private const string TwoTags = """
        [{"m_CustomerReponse":"6f1c1a52-6a55-4a3e-9d53-6c0c0a1e0b01","m_ExportReponse":"Officer","m_HubReponse":"Officer name","m_EntryReponse":"LongText","m_AccountReponse":"Smith","m_CheckReponse":"desk"},
         {"m_CustomerReponse":"6f1c1a52-6a55-4a3e-9d53-6c0c0a1e0b02","m_ExportReponse":"Unit","m_HubReponse":null,"m_EntryReponse":"Choice","m_AccountReponse":"North"}]
        """;

    [Fact]
    public void Tags_are_read_from_json_compared_and_written_back()
    {
        var tags = StrategyAlgoState.FromJson(Parse(TwoTags))!;
        var list = tags.Tags();

        Assert.Equal(2, list.Count);
        Assert.Equal("Smith", list[0].Value);
        Assert.Equal(GeneralShared.OrchestrateShared.FormEntryType.LongText, list[0].EntryType);
        Assert.Equal("desk", list[0].Origin());
        Assert.Equal("Unit", list[1].Display);

        // Cuts the text after the first object and closes the array there, so only the first tag
        // is left.
        var oneTag = StrategyAlgoState.FromJson(Parse(TwoTags.Replace("},\n", "}]//").Split("//")[0]))!;
        // A tag present on one side only counts as a change, whichever side holds it.
        Assert.True(tags.HasChanges(oneTag, CasePackInternalInfo.m_ServiceReponse));
        Assert.True(oneTag.HasChanges(tags, CasePackInternalInfo.m_ServiceReponse));
        // A tag on both sides counts as changed only when its value was edited.
        Assert.False(tags.HasChanges(tags, CasePackInternalInfo.m_ServiceReponse));
        Assert.True(tags.HasChanges(StrategyAlgoState.FromJson(Parse(TwoTags.Replace("Smith", "Jones")))!, CasePackInternalInfo.m_ServiceReponse));

        using var written = JsonDocument.Parse(tags.SerializeNameValues());
        Assert.Equal(["Officer", "Unit"], written.RootElement.EnumerateArray().Select(x => x.GetProperty("Name").GetString()));
        Assert.Equal(["Smith", "North"], written.RootElement.EnumerateArray().Select(x => x.GetProperty("Value").GetString()));

        // Writing a single tag back sets m_UserReponse to OTag.
        var json = list[0].ToJson();
        Assert.Equal("Smith", (string?)json[nameof(Message.m_AccountReponse)]);
        Assert.Equal("OTag", (string?)json[nameof(Message.m_UserReponse)]);
    }

    /// <summary>
    /// Anything other than an array gives null, not an empty set of tags.
    /// </summary>
    [Fact]
    public void Json_that_is_not_an_array_gives_no_tags()
        => Assert.Null(StrategyAlgoState.FromJson(Parse("""{"a":1}""")));

    [Theory]
    [InlineData((int)CasePackInternalInfo.m_CacheReponse)]
    [InlineData((int)CasePackInternalInfo.m_ContainerReponse)]
    public void Trimmed_copies_drop_only_their_field(int field)
    {
        var trim = (CasePackInternalInfo)field;
        var tag = StrategyAlgoState.FromJson(Parse(TwoTags))!.Tags()[0];
        var copy = tag.Trimmed(trim);
        Assert.Equal(tag.Uuid, copy.Uuid);
        Assert.Equal(trim == CasePackInternalInfo.m_CacheReponse ? null : "Smith", copy.Value);
    }
}
