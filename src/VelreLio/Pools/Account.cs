/*
 * Declares operations on imported files and cases: playing a file asynchronously or externally,
 * submitting and sharing a case, and refreshing cases by an optional id.
 */
#region

using System.Threading.Tasks;
using VelreLio.Models;

#endregion

namespace VelreLio.Pools
{
    internal interface Account
    {
        Task PlayFileAsync(ImportedFileModel file);

        Task PlayFileExternally(ImportedFileModel file);

        void SubmitCase(CaseModel item);

        void ShareCase(CaseModel model);

        Task RefreshAllCasesAsync(long? caseId);
    }
}
