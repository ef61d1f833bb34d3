namespace GeneralShared
{
    public enum WhenEmptyCollection
    {
        /// <summary>
        /// Fail is 0, so an unset value of this enum equals Fail.
        /// </summary>
        Fail,
        Allow
    }
}
