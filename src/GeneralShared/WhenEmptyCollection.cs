namespace GeneralShared
{
    public enum WhenEmptyCollection
    {
        /// <summary>
        /// Fail is 0, so an unset value of this enum equals Fail.
        /// </summary>
        Fail,
        /// <summary>
        /// An empty collection is given back as it is.
        /// </summary>
        Allow,
        /// <summary>
        /// An empty collection is given back as null.
        /// </summary>
        ConvertToNull
    }
}
