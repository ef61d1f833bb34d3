namespace GeneralShared.OrchestrateShared
{
    public enum FormEntryType
    {
        /// <summary>
        /// ShortText is 0, so a default entry type is ShortText.
        /// </summary>
        ShortText,
        LongText,
        Choice,
        /// <summary>
        /// A date, held as its tick count.
        /// </summary>
        m_StorageReponse
    }
}
