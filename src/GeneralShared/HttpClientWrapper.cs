/*
 * Sends HTTP requests through one process-wide HttpClient and returns each response wrapped in an
 * HttpResponseWrapper. Every public send method goes through SendAsync, which builds the request
 * in CreateRequest from the instance's user agent, its default headers and any per-call headers.
 * It then sends the request under the cancellation token given at construction. Transport failures
 * are rethrown as HttpRequestWithMessageException, and non-success statuses are passed to the
 * bad-response callback before the wrapper is returned. The Json variants serialize the body with
 * CreateJsonContent, and the ReturnJson variants read the reply as JSON and dispose the response
 * themselves.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;
using GeneralShared.Collections;

namespace GeneralShared;

public class HttpClientWrapper
{
    /// <summary>
    /// Static, so every instance and every user of Direct share one client and its connection pool;
    /// per-instance settings are applied to each request, not to the client.
    /// </summary>
    private static readonly HttpClient _httpClient = new();
    private readonly ProductInfoHeaderValue _userAgent;
    private readonly HttpHeaderList? _defaultHeaders;
    /// <summary>
    /// Awaited for any response whose status is not 2xx; the response is still returned afterwards
    /// unless this callback throws.
    /// </summary>
    private readonly Func<HttpResponseWrapper, Task> _badResponseHandler;
    /// <summary>
    /// Fixed for the instance's lifetime and also handed to every response wrapper, so cancelling
    /// it stops both sends and later body reads.
    /// </summary>
    private readonly CancellationToken _cancelToken;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public HttpClientWrapper(string userAgent, Version userAgentVersion, HttpHeaderList? headersToInclude, Func<HttpResponseWrapper, Task> badResponseHandler, CancellationToken cancelRequest)
    {
        _userAgent = new(userAgent, userAgentVersion.ToString());
        this._defaultHeaders = headersToInclude;
        _badResponseHandler = badResponseHandler;
        _cancelToken = cancelRequest;
    }

    public static HttpClient Direct
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => _httpClient;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private HttpRequestMessage CreateRequest(HttpMethod method, Uri requestUri, HttpContent? content, HttpHeaderList? extraHeaders)
    {
        HttpRequestMessage request = new(method, requestUri)
        {
            Content = content
        };

        request.Headers.UserAgent.Add(_userAgent);

        if (_defaultHeaders != null)
            foreach (HttpHeaderWrapper header in _defaultHeaders)
                request.Headers.Add(header.NameString, header.Value);

        // Extra headers are added after the defaults, and Headers.Add appends rather than
        // replaces, so repeating a default name does not override it; passing a content header
        // such as Content-Type here makes Add throw.
        extraHeaders?.ForEach(header => request.Headers.Add(header.NameString, header.Value));

        return request;
    }

    /// <summary>
    /// The using disposes the request when the method returns, which also disposes the content
    /// passed in, so a body cannot be reused for a second call; the response is not disposed and
    /// belongs to the caller through the returned wrapper.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public async Task<HttpResponseWrapper> SendAsync(string friendlyName, HttpMethod method, Uri requestUri, HttpContent? content, HttpHeaderList? extraHeaders = null)
    {
        using HttpRequestMessage request = CreateRequest(method, requestUri, content, extraHeaders);
        HttpResponseMessage? response = null;

        try
        {
            response = await _httpClient.SendAsync(request, _cancelToken);
        }
        catch (Exception ex)
        {
            // The message is "Failed to " plus friendlyName, so a friendlyName of "load profile"
            // gives "Failed to load profile"; cancellation through the token also arrives here and
            // is wrapped the same way.
            HttpRequestWithMessageException httpRequestException = new(request, ex, $"Failed to {friendlyName}");
            response?.Dispose();
            throw httpRequestException;
        }

        HttpResponseWrapper responseWrapper = HttpResponseWrapper.FromResponse(response, _cancelToken);

        // An unsuccessful status is not an exception here: a 404, for example, goes to the
        // handler, and if the handler returns normally the caller still receives the wrapper.
        if (!response.IsSuccessStatusCode)
        {
            await _badResponseHandler(responseWrapper);
        }

        return responseWrapper;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Task<HttpResponseWrapper> GetAsync(string friendlyName, Uri requestUri, HttpHeaderList? extraHeaders = null)
    {
        return SendAsync(friendlyName, HttpMethod.Get, requestUri, null, extraHeaders);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public async Task<T> GetJsonAsync<T>(string friendlyName, Uri requestUri, Func<JsonElement, T>? converter, HttpHeaderList? extraHeaders = null)
    {
        using HttpResponseWrapper response = await GetAsync(friendlyName, requestUri, extraHeaders);

        // The using above disposes the response only after the body has been read and converted,
        // and also when the handler or the parsing throws.
        return await response.GetJsonAsync(converter);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Task<HttpResponseWrapper> PostContentAsync(string friendlyName, Uri requestUri, HttpContent? requestBody, HttpHeaderList? extraHeaders = null)
    {
        return SendAsync(friendlyName, HttpMethod.Post, requestUri, requestBody, extraHeaders);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public async Task<T> PostContentReturnJsonAsync<T>(string friendlyName, Uri requestUri, HttpContent? requestBody, Func<JsonElement, T>? converter, HttpHeaderList? extraHeaders = null)
    {
        using HttpResponseWrapper response = await PostContentAsync(friendlyName, requestUri, requestBody, extraHeaders);

        return await response.GetJsonAsync(converter);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Task<HttpResponseWrapper> PostJsonAsync<T>(string friendlyName, Uri requestUri, T requestBody, HttpHeaderList? extraHeaders = null)
    {
        JsonContent content = CreateJsonContent(requestBody);

        return PostContentAsync(friendlyName, requestUri, content, extraHeaders);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Task<TResponse> PostJsonReturnJsonAsync<TRequest, TResponse>(string friendlyName, Uri requestUri, TRequest requestBody, Func<JsonElement, TResponse>? converter, HttpHeaderList? extraHeaders = null)
    {
        JsonContent content = CreateJsonContent(requestBody);

        return PostContentReturnJsonAsync(friendlyName, requestUri, content, converter, extraHeaders);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Task<HttpResponseWrapper> PutContentAsync(string friendlyName, Uri requestUri, HttpContent? requestBody, HttpHeaderList? extraHeaders = null)
    {
        return SendAsync(friendlyName, HttpMethod.Put, requestUri, requestBody, extraHeaders);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public async Task<T> PutContentReturnJsonAsync<T>(string friendlyName, Uri requestUri, HttpContent? requestBody, Func<JsonElement, T>? converter, HttpHeaderList? extraHeaders = null)
    {
        using HttpResponseWrapper response = await PutContentAsync(friendlyName, requestUri, requestBody, extraHeaders);

        return await response.GetJsonAsync(converter);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Task<HttpResponseWrapper> PutJsonAsync<T>(string friendlyName, Uri requestUri, T requestBody, HttpHeaderList? extraHeaders = null)
    {
        JsonContent content = CreateJsonContent(requestBody);

        return PutContentAsync(friendlyName, requestUri, content, extraHeaders);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Task<TResponse> PutJsonReturnJsonAsync<TRequest, TResponse>(string friendlyName, Uri requestUri, TRequest requestBody, Func<JsonElement, TResponse>? converter, HttpHeaderList? extraHeaders = null)
    {
        JsonContent content = CreateJsonContent(requestBody);

        return PutContentReturnJsonAsync(friendlyName, requestUri, content, converter, extraHeaders);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static JsonContent CreateJsonContent<T>(T instance)
    {
        return JsonContent.Create(instance, options: new()
        {
            Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull
        });
    }
}
