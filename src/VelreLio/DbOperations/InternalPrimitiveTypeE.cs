namespace VelreLio.DbOperations
{
    /// <summary>
    /// Ids of the data directory database's internal settings.
    /// </summary>
    public enum InternalPrimitiveTypeE
    {
        DbVersion,
        UpgradeTime,
        UpgradeFlag,
    }
}
