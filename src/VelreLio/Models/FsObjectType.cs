namespace VelreLio.Models
{
    public enum FsObjectType
    {
        /// <summary>
        /// File is 0, so a default value of this enum equals File.
        /// </summary>
        File,
        Folder
    }
}
