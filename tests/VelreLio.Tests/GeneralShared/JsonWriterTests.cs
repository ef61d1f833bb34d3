using System.Text;
using System.Text.Json;

namespace VelreLio.Tests.SharedHelpers;

public class JsonWriterTests
{
    [Fact]
    public void HelpersWriteEachTokenOnce()
    {
        using var stream = new MemoryStream();
        using (var writer = new Utf8JsonWriter(stream))
        {
            // Each Make* scope writes its closing token when disposed, so the tokens nest as the
            // using blocks do.
            using (writer.MakeObject())
            {
                using (writer.MakeArray("a"))
                    writer.WriteNumberValue(1);
                using (writer.MakeObject(JsonEncodedText.Encode("o")))
                    writer.WriteString("k", "v");
            }
        }

        // The writer is disposed, and so flushed, before the stream is read.
        Assert.Equal("""{"a":[1],"o":{"k":"v"}}""", Encoding.UTF8.GetString(stream.ToArray()));
    }
}
