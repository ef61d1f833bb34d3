/*
 * Names five tables, Actions through ImportedCasePacks, valued zero to four.
 */
namespace VelreLio.DbOperations
{
    public enum DbCaseSequenceTable
    {
        Actions,
        ActionDetails,
        CaseFiles,
        FileHashes,
        ImportedCasePacks
    }
}
