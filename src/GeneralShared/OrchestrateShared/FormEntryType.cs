namespace GeneralShared.OrchestrateShared
{
    public enum FormEntryType
    {
        /// <summary>
        /// ShortText is 0, so a default entry type is ShortText.
        /// </summary>
        ShortText,
        LongText,
        Choice
    }
}
