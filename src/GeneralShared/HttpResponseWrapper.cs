/*
 * Wraps one HttpResponseMessage so its body can be read as text, JSON or bytes under the
 * cancellation token supplied by the creating client. Instances come only from FromResponse.
 * Disposing the wrapper disposes the underlying message and its content, after which no read
 * method can succeed.
 */
using System;
using System.Diagnostics;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;

namespace GeneralShared;

public class HttpResponseWrapper : IDisposable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly HttpResponseMessage httpResponseMessage;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly HttpContent httpContent;
    private readonly CancellationToken cancelToken;

    public HttpResponseMessage DirectMessage
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => httpResponseMessage;
    }

    public HttpContent DirectContent
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => httpContent;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private HttpResponseWrapper(HttpResponseMessage message, CancellationToken canceler)
    {
        httpResponseMessage = message;
        // Content is captured once at construction, and all read methods use this reference.
        httpContent = message.Content;
        cancelToken = canceler;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static HttpResponseWrapper FromResponse(HttpResponseMessage message, CancellationToken canceler)
    {
        return new(message, canceler);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Task<string> GetStringAsync()
    {
        return httpContent.ReadAsStringAsync(cancelToken);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public async Task<T> GetJsonAsync<T>(Func<JsonElement, T>? converter = null)
    {
        string s = await GetStringAsync();
        // With a converter, the body is parsed into a JsonDocument and its root is handed over.
        // Without one, the body is deserialized with default options, so property names must match
        // case exactly. A body of the JSON literal null yields null here, and
        // GetJsonAllowNullAsync returns the same value under a nullable type.
        T result = converter != null ? converter(JsonDocument.Parse(s).RootElement) : JsonSerializer.Deserialize<T>(s)!;
        
        return result!;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public async Task<T?> GetJsonAllowNullAsync<T>(Func<JsonElement, T>? converter = null)
    {
        string s = await GetStringAsync();
        T? result = converter != null ? converter(JsonDocument.Parse(s).RootElement) : JsonSerializer.Deserialize<T>(s);

        return result;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public async Task<JsonElement> GetJsonElementAsync()
    {
        string s = await GetStringAsync();
        return JsonDocument.Parse(s).RootElement;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public byte[] GetBytesSync()
    {
        Task<byte[]> readBytes = httpContent.ReadAsByteArrayAsync(cancelToken);

        // Blocks the calling thread until the whole body is read; a failure or cancellation
        // surfaces from Wait wrapped in an AggregateException.
        readBytes.Wait();

        return readBytes.Result;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public string GetStringSync()
    {
        // Always decodes as UTF-8 and ignores any charset in Content-Type, whereas GetStringAsync
        // honours it.
        return Encoding.UTF8.GetString(GetBytesSync());
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Dispose()
    {
        // Disposing the message also disposes its content, so DirectContent becomes unusable too.
        httpResponseMessage.Dispose();
    }
}
