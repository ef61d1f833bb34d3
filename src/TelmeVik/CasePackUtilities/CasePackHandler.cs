using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using GeneralShared;
using GeneralShared.ExtendedSystemObjects;
using GeneralCrypto;
using GeneralCryptoShared;
using TelmeVik.Extensions;

namespace TelmeVik.CasePackUtilities;

/// <summary>
/// Builds a .cpak file in this order: header, optional plain pack info, optional plain notes, then
/// the encrypted db core followed by the attached files.
/// </summary>
public static class CasePackHandler
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static CasePackHeader CreatePack(CasePackCreatorOptions options, string dbFile, IReadOnlyList<ICasePackFile> filesToStream,
                                                    SimpleTwoStepProgress progress, Action<ICasePackFile, SimpleHash> saveHashToDb)
    {
        // Counts moved files for the debug log only.
        long fileMovedCount = 0;

        //calculate entire database file + all files sizes
        long dbPlainFileSize = new FileInfo(dbFile).Length;
        long allFilesPlainFileSize = filesToStream.Sum(x => x.SourceData.Length);

        //create initial header
        CasePackHeader header = new(CasePackHeader.LatestPackVersion, false);

        // The denominators are the plain byte totals, so progress is measured against unencrypted
        // sizes. A pack without files counts them as 1 byte, so the db core's progress is not
        // divided by 0.
        SimplePercent dbPercent = new(0, dbPlainFileSize);
        SimplePercent filePercent = new(0, Math.Max(allFilesPlainFileSize, 1));

        //create CasePack File
        using FileStream outFileStream = new(options.DestinationFile, FileMode.Create, FileAccess.Write, FileShare.None, 0x14_0000);

        // The header first goes out with Finished = false, so a run that throws part-way leaves a
        // file marked unfinished.
        outFileStream.Write(header.ToByteArray());

        //create the pack info data
        if (options.IncludePackInfo == true)
        {
            // Pack info is written in the clear, before encryption starts, which lets readers
            // parse it without the password.
            _ = CasePackInternalInfo.To(options.Info, outFileStream);
        }

        //for backwards compatibility, notes used to always be written, set IncludeNotes true for this
        //now only write notes if they are actually included
        if (options.IncludeNotes == true && options.Info.HasNotes == true)
        {
            using MemoryStream dbNoteContents = CasePackInternalInfo.NotesTo(options.Info, outFileStream);

            //hash values for note contents are not required, but other notes,files, and dbcore file are required to have hashes present in all cases
            _ = Stopwatch.LogTask("note write time", () => dbNoteContents.CopyIntoPack(outFileStream, out filePercent, SimpleHashAlgorithm.FromExistingMetaData(options.Info.NoteContentsHash)));
        }

        //write the dbCore source file + all files into the stream
        using (CryptoStream outCrypto = CryptographyCasePack.ApplyOutboundEncryption(outFileStream, options.Password, options.Iterations, dbPlainFileSize, allFilesPlainFileSize))
        {
            //write the db file first
            using FileStream dbFileStream = new(dbFile, FileMode.Open, FileAccess.Read, FileShare.Read, 1024 * 256); //256 KB

            // The db file is wrapped as a pack file so it uses the same copy, hash and progress
            // path as the attached files.
            ICasePackFile dbFileAsCasePackFile = new InstructBuiltInternalDbCorePackFile(dbFileStream);

            //compute hash of db core, and store in DB
            _ = Stopwatch.LogTask("dbplain-stream write time + hash + toDB", () =>
                                                                                       dbFileStream.CopyIntoPack(outCrypto, out dbPercent, dbFileAsCasePackFile,
                                                                                                            (dbBytesDone, fileBytesDone) =>
                                                                                                            {
                                                                                                                // This is dbBytesDone / dbTotal + fileBytesDone / filesTotal
                                                                                                                // over a common denominator. With dbTotal 100, filesTotal
                                                                                                                // 50 and arguments (10, 5): (10*50 + 5*100) / 5000 =
                                                                                                                // 0.2.
                                                                                                                ulong val = (dbBytesDone * (ulong)filePercent.Total)
                                                                                                                            + (fileBytesDone * (ulong)dbPercent.Total);

                                                                                                                ulong denom = (ulong)dbPercent.Total * (ulong)filePercent.Total;
                                                                                                                double progVal = (double)val / denom;
                                                                                                                progress.Update(progVal);
                                                                                                            },
                                                                                                            () => Interlocked.Increment(ref fileMovedCount),
                                                                                                            (packFile, destination, transferOptions, forceHash) => CopyWithHash(packFile, destination, transferOptions, forceHash)
                                                                                                       ));

            // Attached files go into the same encrypted stream after the db core, one after another in
            // list order, which is the order the reader takes them back in.
            _ = Stopwatch.LogTask("filestream write time + hash + readcount + toDB", () =>
                                                                                           filesToStream.ToList().ForEach(file =>
                                                                                                                               file.CopySourceIntoPack(outCrypto, out filePercent, file,
                                                                                                                                                    (dbBytesDone, fileBytesDone) =>
                                                                                                                                                    {
                                                                                                                                                        // The progress's token stops the packing here, between two pieces of a file.
                                                                                                                                                        progress.ThrowIfCanceled();
                                                                                                                                                        ulong val = (dbBytesDone * (ulong)filePercent.Total)
                                                                                                                                                                    + (fileBytesDone * (ulong)dbPercent.Total);

                                                                                                                                                        ulong denom = (ulong)dbPercent.Total * (ulong)filePercent.Total;

                                                                                                                                                        double progVal = (double)val / denom;
                                                                                                                                                        progress.Update(progVal);
                                                                                                                                                    },
                                                                                                                                                    () => Interlocked.Increment(ref fileMovedCount),
                                                                                                                                                    (packFile, destination, transferOptions, forceHash) =>
                                                                                                                                                        CopyWithHash(packFile, destination, transferOptions, forceHash))));

            // This writes the last padded cipher block. It must run before outFileStream.Length is
            // logged and before the header is rewritten, or the length leaves out the final block.
            outCrypto.FlushFinalBlock();

            const string summary = "SUCCESS_Done. CasePack contains #DbPlain#B + #AllFilesPlain#B of data, In-Written: #TotalAmt#B (#RatioNeeded#)... [#MovedFiles files moved using 2:3:2 {outboundOR+orderOP+orderOR}]";
            ulong movedFileCount = (ulong)fileMovedCount;

            //just a compression logger to take a note of all file sizes' ratios
            _ = summary.LogDebug();

            // Logs output size against plain size. For example, 80 MB written for 100 MB of plain
            // data logs as 80.00 %.
            _ = (new[] { dbPlainFileSize, allFilesPlainFileSize }, outFileStream.Length, ((double)(outFileStream.Length) / (dbPlainFileSize + allFilesPlainFileSize)).ToString("P"), movedFileCount)
            .LogDebug();
        }

        //mark casePack pack as completed
        header = new(CasePackHeader.LatestPackVersion, true);
        // This seeks back and overwrites the header in place; it is the same 32 bytes, so nothing
        // after it moves. It is reached only if every write above succeeded.
        outFileStream.Position = 0;
        outFileStream.Write(header.ToByteArray());

        // The final value 1 is set explicitly because the callback values are not guaranteed to
        // reach it.
        progress.Update(1);
        return header;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static SimpleHash? CopyWithHash(ICasePackFile packFile, CryptoStream destination, StreamTransferOptions transferOptions, SimpleHashAlgorithm? forceHash)
    {
        //only if needed, essentially backup copy check to prevent duplicates
        if (packFile.InternalHash?.Algorithm != SimpleHashAlgorithm.NONE && packFile.InternalHash.Direct.Length > 0)
        {
            // A file that already carries a hash with a real algorithm is skipped, so it is not
            // hashed and copied twice.
            return null;
        }

        using Stream stream = packFile.SourceData;
        // The source is rewound because an earlier pass may have read it.
        stream.Position = 0;

        SimpleHash? fileHash = stream.CopyStreamWithHash(destination, forceHash ?? SimpleHashAlgorithm.Sha512, transferOptions).Hash;

        return fileHash;
    }
}
