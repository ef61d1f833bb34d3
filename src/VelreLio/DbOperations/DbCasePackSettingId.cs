/*
 * Setting ids; DbVersion is the only one, valued zero.
 */
namespace VelreLio.DbOperations
{
    public enum DbCasePackSettingId
    {
        DbVersion,
    }
}
