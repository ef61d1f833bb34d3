using System.Net;
using System.Net.Sockets;
using System.Text;

namespace VelreLio.Tests.SharedHelpers;

public class HttpClientWrapperTests
{
    private static int FreePort()
    {
        // Port 0 lets the system pick a free port, which is released again for HttpListener to
        // bind.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    [Fact]
    public async Task SendsRequestAndReadsJsonAndHandsBadRepliesToTheHandler()
    {
        var prefix = $"http://127.0.0.1:{FreePort()}/";
        using var server = new HttpListener();
        server.Prefixes.Add(prefix);
        server.Start();
        var serving = Task.Run(async () =>
        {
            // Exactly two requests are served, so awaiting serving ends once both calls are made.
            for (var i = 0; i < 2; i++)
            {
                var context = await server.GetContextAsync();
                var ok = context.Request.Url!.AbsolutePath == "/ok";
                // The reply echoes the User-Agent and method, so the test sees what the client
                // actually sent.
                var body = Encoding.UTF8.GetBytes(ok ? $$"""{"agent":"{{context.Request.UserAgent}}","method":"{{context.Request.HttpMethod}}"}""" : "{}");
                context.Response.StatusCode = ok ? 200 : 404;
                await context.Response.OutputStream.WriteAsync(body);
                context.Response.Close();
            }
        });
        var badStatuses = new List<HttpStatusCode>();
        // Replies that are not successful go to this handler instead of being thrown.
        var client = new HttpClientWrapper("Tester", new Version(1, 2), null,
            r => { badStatuses.Add(r.DirectMessage.StatusCode); return Task.CompletedTask; }, CancellationToken.None);

        var reply = await client.PostJsonReturnJsonAsync<object, (string, string)>("post", new Uri(prefix + "ok"), new { a = 1 },
            x => (x.GetNonNullString("agent"), x.GetNonNullString("method")));
        // A 404 is not thrown; it reaches the handler and is returned.
        using var notFound = await client.GetAsync("get", new Uri(prefix + "missing"));
        await serving;

        // The User-Agent is built as name/version: "Tester" with 1.2 gives "Tester/1.2".
        Assert.Equal(("Tester/1.2", "POST"), reply);
        Assert.Equal(new[] { HttpStatusCode.NotFound }, badStatuses);
    }

    [Fact]
    public async Task FailedRequestIsWrappedWithTheFriendlyName()
    {
        var client = new HttpClientWrapper("Tester", new Version(1, 0), null, _ => Task.CompletedTask, CancellationToken.None);

        // Nothing listens on the fresh port, so the connection itself fails.
        var ex = await Assert.ThrowsAsync<HttpRequestWithMessageException>(() => client.GetAsync("load image", new Uri($"http://127.0.0.1:{FreePort()}/")));

        // The message is "Failed to " followed by the friendly name, and the cause is kept as the
        // inner exception.
        Assert.Equal("Failed to load image", ex.Message);
        Assert.NotNull(ex.InnerException);
    }
}
