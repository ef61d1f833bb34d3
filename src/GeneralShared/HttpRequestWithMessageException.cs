using System.Net.Http;

namespace GeneralShared;

/// <summary>
/// A failed HTTP request together with the request that was sent.
/// </summary>
public class HttpRequestWithMessageException(HttpRequestMessage request, Exception innerException, string message)
    : HttpRequestException(message, innerException)
{
    public HttpRequestMessage Request { get; } = request;
}
