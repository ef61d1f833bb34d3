/*
 * Builds a directory tree from the given files in a temporary working location, then packs it into
 * a .cpak file. Progress is reported for both phases. A finally block always runs cleanup, which
 * uses a flag to tell whether packing finished.
 */
using System.IO;
using RalneVex.Shared;
using RalneVex.Structs;
using GeneralShared;
using VelreLio.Resolver;
using OrchestrateDataCentral.Data;

namespace VelreLio.Consumers;

internal static class IteratorDecoratorConsumer
{
    internal static Composer CreateCasePack(IEnumerable<string> files, SimpleProgress progress, out FileInfo cpakFile)
    {
        var workingFile = new FileInfo(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), ComposerDecorators.DatabaseName));
        // In the build phase, progress uses PassIterator with a pointer of 0. The pack phase uses
        // ExecuteIterator with the pack's pointer.
        var composer = workingFile.Build(files, repo => progress.Update(new IterationData((int)repo.I, (int)repo.N, repo.File.Name, repo.File.Extension, 0, Versionizer.PassIterator, false)));
        (FileInfo CpakFile, bool Created) pack = (workingFile, false);
        try
        {
            var casePak = composer.Pack(true, (repo, ptr) => progress.Update(new IterationData(repo.I, repo.N, repo.File.Name, repo.File.Extension, ptr, Versionizer.ExecuteIterator, false)), "", out cpakFile);
            // This is only reached when Pack returns. If it throws, Created stays false and
            // cleanup skips deleting the directory.
            pack = (cpakFile, true);
            return casePak;
        }
        finally
        {
            CleanUp(workingFile, composer, ref pack);
        }
    }

    private static void CleanUp(FileInfo workingFile, Composer composer, ref (FileInfo CpakFile, bool Created) pack)
    {
        workingFile.Delete();
        // Cleanup makes at most ten attempts. A failure before the last attempt waits 50, 100, up
        // to 450 ms, which is 2250 ms in total. A failure on the tenth attempt propagates.
        for (var attempt = 0; attempt < 10; attempt++)
        {
            try
            {
                if (pack.CpakFile is not { Exists: true } || !pack.Created)
                {
                    break;
                }
                Directory.Delete(composer.DirectoryName());
                break;
            }
            catch when (attempt < 9)
            {
                Thread.Sleep(50 * (attempt + 1));
            }
        }
    }
}
