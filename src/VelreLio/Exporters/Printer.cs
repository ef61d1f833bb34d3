namespace VelreLio.Exporters;

using System.IO;
using System.Linq;
using System.Text;
using Dapper;
using GeneralDatabaseShared;
using RalneVex.Dictionaries;
using TelmeVik.CasePackUtilities;
using VelreLio.DbOperations;
using VelreLio.Models;

/// <summary>
/// Collects the messages of a running job (CasePackReaderWindow's import, ParserRule's actions);
/// Capture hands over what was collected and starts again. An import printer also carries a case
/// pack's files and info into a case.
/// </summary>
internal class Printer
{
    private readonly StringBuilder m_Text = new();
    private readonly DbConnInfoAndLock m_ProgramDb;
    private readonly DbGlobalSequences m_GlobalIds;
    private readonly Func<long, DbConnInfoAndLock> m_CaseDb;

    internal static Printer Instance { get; } = new(null, null, null);

    internal Printer(DbConnInfoAndLock programDb, DbGlobalSequences globalIds, Func<long, DbConnInfoAndLock> caseDb)
    {
        m_ProgramDb = programDb;
        m_GlobalIds = globalIds;
        m_CaseDb = caseDb;
    }

    internal void Msg(string format, params object[] args)
    {
        lock (m_Text)
            m_Text.AppendLine(string.Format(format, args));
    }

    /// <summary>
    /// Null when nothing was printed since the last capture.
    /// </summary>
    internal string Capture()
    {
        lock (m_Text)
        {
            string text = m_Text.Length == 0 ? null : m_Text.ToString();
            m_Text.Clear();
            return text;
        }
    }

    /// <summary>
    /// Checks the password against the pack; throws PasswordIncorrectException for a wrong one.
    /// Gives what opens the pack for reading.
    /// </summary>
    internal static Func<CasePackReader> OpenPack(FileInfo casePackFile, string password)
    {
        var pass = CasePackReader.VerifyFromFile(casePackFile, password, CasePackCreator.PasswordIterations);
        return () => CasePackReader.FromFile(casePackFile, pass);
    }

    /// <summary>
    /// Imports the pack's files and folders into the destination folder and the target case (a new
    /// case when the target names one), takes its notes into the case's info and its info into the
    /// record of the import. Gives the case's id. A failed or cancelled import writes no rows and
    /// removes the files it copied.
    /// </summary>
    internal long Import(CasePackReader reader, CandidateDecoratorExporter target, string destinationDir, bool includeCaseInfo, bool includeNotes, SimpleTwoStepProgress progress)
    {
        var packInfo = reader.PackInfo;
        var notes = includeNotes ? reader.Notes : null;
        var (files, embeddedPacks) = ReadPackDatabase(reader);
        var now = DateTimeOffset.UtcNow.ToString("O");

        long caseId, actionId;
        // The case and its ImportCasePack action are committed only once the files are in.
        using var programTran = DbWriteTranOps.FirstLevelTran(m_ProgramDb);
        if (target.NewCaseInfo is { } newCase)
        {
            caseId = CaseListDbOps.InsertCase(programTran, m_GlobalIds, newCase.Value, notes, now);
            Msg("Created case {0} '{1}'", caseId, newCase.Value);
        }
        else
        {
            caseId = target.ExistingCaseInfo!.Value.Ser;
            if (notes is not null)
            {
                programTran.Execute(new DbSqlText("UPDATE Cases SET Info = @notes WHERE Id = @caseId", new { notes, caseId }));
            }
        }

        actionId = m_GlobalIds.GetNextId(DbGlobalSequenceTable.Actions);
        programTran.Execute(new DbSqlText("INSERT INTO Actions (Id, CaseId, ActionType, \"When\") VALUES (@actionId, @caseId, @type, @now)",
            new { actionId, caseId, type = (int)ActionTypeId.ImportCasePack, now }));

        var caseDb = m_CaseDb(caseId);
        Func<DbCaseSequenceTable, long> nextId = target.ExistingCaseInfo is { } existing
            ? existing.Dir.NextId
            : StructMerchantDic.Load(caseId, caseDb.GetReader).NextId;

        var written = new List<string>();
        try
        {
            Directory.CreateDirectory(destinationDir);
            using var tran = DbWriteTranOps.FirstLevelTran(caseDb);
            var packId = nextId(DbCaseSequenceTable.ImportedCasePacks);
            var packUuid = packInfo?.PackUuid.ToString() ?? Guid.NewGuid().ToString();
            tran.Execute(new DbSqlText("INSERT INTO ImportedCasePacks (Id, Uuid, Info, ImportedActionId) VALUES (@packId, @packUuid, @info, @actionId)",
                new { packId, packUuid, info = includeCaseInfo ? packInfo?.ToJsonText() : null, actionId }));
            // The packs that had been imported into the packed case come along as parts of this one.
            foreach (var embedded in embeddedPacks)
            {
                tran.Execute(new DbSqlText("INSERT INTO ImportedCasePacks (Id, ParentPackId, Uuid, Info, ImportedActionId) VALUES (@id, @packId, @Uuid, @Info, @actionId)",
                    new { id = nextId(DbCaseSequenceTable.ImportedCasePacks), packId, embedded.Uuid, embedded.Info, actionId }));
            }

            var state = target.GetState();
            var mapping = target.ExistingCaseInfo?.Dir.ReadMapping();
            // The folders keep the tree under their new ids.
            var ids = files.ToDictionary(x => x.Id, _ => nextId(DbCaseSequenceTable.CaseFiles));
            for (var i = 0; i < files.Count; i++)
            {
                progress.ThrowIfCanceled();
                var file = files[i];
                var path = Path.Combine(destinationDir, state(mapping, Path.GetFileName(file.LocalPath), file.Id).Value);
                progress.Update($"Importing {path}", SimplePercent.Zero, new SimplePercent(i, files.Count));
                if (file.FsoType == FsObjectType.Folder)
                {
                    Directory.CreateDirectory(path);
                }
                else
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(path)!);
                    written.Add(path);
                    using var output = File.Create(path);
                    CopyBytes(reader.DbAndFilesStream, output, file.FileSize);
                }

                tran.Execute(new DbSqlText("INSERT INTO CaseFiles (Id, LatestPackId, OriginalPackUuid, OriginalUuid, OriginalCustAbbrev, ParentFolderId, Priority, FsoType, FileOrigin, FileExtension, FileSize, LocalPath, CreationTime, CreationActionId, Info) " +
                    "VALUES (@id, @packId, @packUuid, @OriginalUuid, @OriginalCustAbbrev, @parentId, @Priority, @fsoType, @origin, @FileExtension, @FileSize, @path, @now, @actionId, @Info)",
                    new { id = ids[file.Id], packId, packUuid, file.OriginalUuid, file.OriginalCustAbbrev, parentId = file.ParentFolderId is { } parent && ids.TryGetValue(parent, out var newId) ? newId : (long?)null,
                        file.Priority, fsoType = (int)file.FsoType, origin = (int)FileOriginType.Standard, file.FileExtension, file.FileSize, path, now, actionId, file.Info }));
                Msg("Imported {0}", path);
            }

            tran.Complete();
            programTran.Complete();
        }
        catch
        {
            written.ForEach(File.Delete);
            throw;
        }

        progress.Update($"Imported {files.Count} files into case {caseId}", SimplePercent.Zero, new SimplePercent(files.Count, files.Count));
        return caseId;
    }

    /// <summary>
    /// Reads the pack's database from the start of its data and gives the files that follow it, in
    /// their order, and the packs it holds.
    /// </summary>
    private static (IReadOnlyList<PackedFile> Files, IReadOnlyList<PackedFile> Packs) ReadPackDatabase(CasePackReader reader)
    {
        var databaseFile = Path.GetTempFileName();
        try
        {
            using (var output = File.Create(databaseFile))
            {
                CopyBytes(reader.DbAndFilesStream, output, reader.DbPlainStreamLength);
            }

            using var db = new SqliteConnection($"Data Source={databaseFile};Pooling=False");
            return (db.Query<PackedFile>("SELECT * FROM CaseFiles ORDER BY Id").ToList(), db.Query<PackedFile>("SELECT Uuid, Info FROM ImportedCasePacks").ToList());
        }
        finally
        {
            File.Delete(databaseFile);
        }
    }

    private static void CopyBytes(Stream source, Stream destination, long count)
    {
        var buffer = new byte[81920];
        while (count > 0)
        {
            var read = source.Read(buffer, 0, (int)Math.Min(buffer.Length, count));
            if (read == 0)
            {
                throw new EndOfStreamException("The case pack ends before its files do.");
            }

            destination.Write(buffer, 0, read);
            count -= read;
        }
    }
}
