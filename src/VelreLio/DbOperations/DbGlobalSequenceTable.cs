/*
 * Three tables valued zero to two; Actions and ActionDetails also appear in DbCaseSequenceTable.
 */
namespace VelreLio.DbOperations
{
    public enum DbGlobalSequenceTable
    {
        Actions,
        ActionDetails,
        Cases
    }
}
