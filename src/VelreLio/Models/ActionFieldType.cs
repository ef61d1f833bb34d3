namespace VelreLio.Models
{
    /// <summary>
    /// Specifies the field type when searching through actions
    /// </summary>
    public enum ActionFieldType
    {
        /// <summary>
        /// Case name
        /// </summary>
        Name,
        /// <summary>
        /// Values are implicit by position, from Name at 0 to Version at 5. Reordering members
        /// changes their numbers.
        /// </summary>
        OldName,
        Info,
        Uuid,
        Type,
        Version
    }
}
