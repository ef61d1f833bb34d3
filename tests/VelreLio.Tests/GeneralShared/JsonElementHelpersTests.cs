using System.Text.Json;
using GeneralShared.Collections;

namespace VelreLio.Tests.SharedHelpers;

public class JsonElementHelpersTests
{
    /// <summary>
    /// Only the root element is handed on; each test parses its own literal.
    /// </summary>
    private static JsonElement Parse(string json) => JsonDocument.Parse(json).RootElement;

    private record Item(string Id, int N);

    [Fact]
    public void ReadsEachKindOfValue()
    {
        var guid = Guid.NewGuid();
        // The $$ raw string makes {{guid}} the interpolation and leaves single braces as JSON. "l"
        // is above the Int32 range, so only the Int64 read fits it, and "AQI=" decodes to the
        // bytes 1, 2.
        var e = Parse($$"""{"s":"a","i":7,"l":9000000000,"b":true,"g":"{{guid}}","d":"AQI=","n":null,"o":{"x":1},"arr":[1,2]}""");

        Assert.Equal("a", e.GetNonBlankString("s"));
        Assert.Equal(7, e.GetInt32("i"));
        Assert.Equal(9000000000L, e.GetInt64("l"));
        Assert.True(e.GetBoolean("b"));
        Assert.Equal(guid, e.GetGuid("g"));
        Assert.Equal(new byte[] { 1, 2 }, e.GetBytesFromBase64("d"));
        // A JSON null and a missing key both give null from the IfFound form.
        Assert.Null(e.GetInt32IfFound("n"));
        Assert.Null(e.GetInt32IfFound("missing"));
        Assert.Equal(1, e.GetJsonObject("o").GetInt32("x"));
        Assert.Equal(new[] { 1, 2 }, e.GetArray("arr", WhenEmptyCollection.Fail, x => x.AsInt32()));
    }

    [Theory]
    [InlineData("""{"v":"x"}""")]       // wrong kind
    [InlineData("""{"v":5000000000}""")] // out of Int32 range
    [InlineData("""{"w":1}""")]         // missing key
    public void GetInt32FailsOnBadInput(string json)
    {
        // Assert.Throws needs exactly BasicException, so all three failures must surface as that
        // type.
        Assert.Throws<BasicException>(() => Parse(json).GetInt32("v"));
    }

    [Theory]
    [InlineData("""{"v":""}""")]
    [InlineData("""{"v":"   "}""")]
    public void NonBlankStringRefusesBlanks(string json)
    {
        Assert.Throws<BasicException>(() => Parse(json).GetNonBlankString("v"));
    }

    [Fact]
    public void WithoutConverterTheSerializerReadsItems()
    {
        var e = Parse("""{"a":[{"Id":"p","N":1}],"d":{"k":3}}""");

        // With no converter, the serializer matches the JSON names "Id" and "N" to the record's
        // members.
        Assert.Equal(new Item("p", 1), e.GetArray<Item>("a", WhenEmptyCollection.Fail).Single());
        Assert.Equal(3, e.GetDictionary<int>("d", WhenEmptyCollection.Fail).ByKey("k"));
        Assert.Null(Parse("""{"o":null}""").GetObjectN<Item>("o"));
        // JSON null is refused by GetObject but returned as null by GetObjectN.
        Assert.Throws<BasicException>(() => Parse("""{"o":null}""").GetObject<Item>("o"));
    }

    [Fact]
    public void EmptyArrayFollowsTheRule()
    {
        var e = Parse("""{"a":[]}""");

        // Fail throws on an empty array, Allow returns it empty and ConvertToNull turns it into
        // null.
        Assert.Throws<BasicException>(() => e.GetArray<int>("a", WhenEmptyCollection.Fail));
        Assert.Empty(e.GetArray<int>("a", WhenEmptyCollection.Allow));
        Assert.Null(e.GetArrayIfFound<int>("a", WhenEmptyCollection.ConvertToNull));
        // A missing key still gives an empty array under Fail.
        Assert.Empty(e.GetArrayOrEmpty<int>("missing", WhenEmptyCollection.Fail));
    }

    [Fact]
    public void KeyedListFollowsIfExists()
    {
        var e = Parse("""{"a":[{"Id":"p","N":1},{"Id":"p","N":2}]}""");

        // Both items have the key "p". The default refuses the duplicate, and the exception type
        // is left open.
        Assert.ThrowsAny<Exception>(() => e.GetKeyedList<string, Item>("a", x => x.Id, WhenEmptyCollection.Fail));
        var skipped = e.GetKeyedList<string, Item>("a", x => x.Id, WhenEmptyCollection.Fail, ifExists: ActionIfKeyExists.Skip);
        // Skip keeps the first item, so N is 1, not 2.
        Assert.Equal(1, skipped.ByKey("p").N);
    }
}
