namespace GeneralShared.Collections
{
    /// <summary>
    /// The headers that HttpClientWrapper puts on a request, in order.
    /// </summary>
    public class HttpHeaderList : List<HttpHeaderWrapper>
    {
    }
}
