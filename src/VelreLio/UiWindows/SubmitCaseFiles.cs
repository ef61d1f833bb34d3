using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using GeneralDatabaseShared;
using GeneralShared;
using VelreLio.Models;

namespace VelreLio.UiWindows
{
    /// <summary>
    /// What SubmitCaseWindow does away from the window: copying the case's files into the chosen
    /// folder, and the record of the submission.
    /// </summary>
    internal static class SubmitCaseFiles
    {
        /// <summary>
        /// Copies each file (folders, which have no size, are left out) from its place on disk to
        /// its relative path under destination, with the file's and the whole copy's percent.
        /// Throws OperationCanceledException once cancel is requested.
        /// </summary>
        internal static void CopyAll(IReadOnlyList<ImportedFileModel> files, string destination, SimpleTwoStepProgress progress, CancellationToken cancel)
        {
            var copies = files.Where(static x => x.FileSize is not null).ToList();
            for (var i = 0; i < copies.Count; i++)
            {
                cancel.ThrowIfCancellationRequested();
                var file = copies[i];
                var target = Path.Combine(destination, file.RelativePath.TrimStart('\\', '/').Replace('\\', Path.DirectorySeparatorChar));
                progress.Update($"Copying {file.RelativePath}", SimplePercent.Zero, new SimplePercent(i, copies.Count));
                Directory.CreateDirectory(Path.GetDirectoryName(target)!);
                using var source = File.OpenRead(file.ComparedPath);
                using var output = File.Create(target);
                source.CopyStreamWithProgress(output, new StreamTransferOptions { CancelToken = cancel, SnapshotHandler = x => progress.UpdateFilePercent(x) });
            }
            progress.Update($"{copies.Count} files submitted", SimplePercent.OneHundred, SimplePercent.OneHundred);
        }

        /// <summary>
        /// Records the case's SubmitCase action under the id given.
        /// </summary>
        internal static void Record(IDbWriteOps db, long actionId, CaseModel model) =>
            db.Execute(new DbSqlText("INSERT INTO Actions (Id, ParentId, CaseId, ActionType, \"When\") VALUES (@actionId, NULL, @CaseId, @ActionType, @When)",
                new { actionId, model.CaseId, ActionType = (int)ActionTypeId.SubmitCase, When = DateTimeOffset.Now }));
    }
}
