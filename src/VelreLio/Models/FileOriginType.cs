namespace VelreLio.Models
{
    public enum FileOriginType
    {
        /// <summary>
        /// Standard is 0, so a default value of this enum equals Standard.
        /// </summary>
        Standard,
        FromVis
    }
}
