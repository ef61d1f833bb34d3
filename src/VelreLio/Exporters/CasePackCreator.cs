using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Dapper;
using GeneralDatabaseShared;
using TelmeVik;
using TelmeVik.CasePackUtilities;
using VelreLio.DbOperations;
using VelreLio.Models;

namespace VelreLio;

/// <summary>
/// Builds a case's pack: a copy of the case's database holding its folders, the files it packs
/// (and the packs imported into the case, when they are included), then those files, written
/// through CasePackHandler into the destination file with the password.
/// </summary>
internal class CasePackCreator
{
    /// <summary>
    /// PBKDF2 iterations a pack is made with, and the most a pack may ask for when opened.
    /// </summary>
    internal const int PasswordIterations = 100_000;

    private readonly ProjectFileNames m_FileNames;
    private readonly string m_Password;
    private readonly DbConnInfoAndLock m_ProgramDb;
    private readonly Func<long, DbConnInfoAndLock> m_CaseDb;
    private SimpleTwoStepProgress m_Progress;
    private Action<SimpleTwoStepProgressSnapshot> m_OnProgress;

    internal CasePackCreator(string destinationFile, string password)
        : this(destinationFile, password, ProgramDatabase, CaseDatabase)
    {
    }

    internal CasePackCreator(string destinationFile, string password, DbConnInfoAndLock programDb, Func<long, DbConnInfoAndLock> caseDb)
    {
        m_FileNames = new ProjectFileNames(destinationFile);
        m_Password = password;
        m_ProgramDb = programDb;
        m_CaseDb = caseDb;
    }

    /// <summary>
    /// The data folder's database: the cases and their actions.
    /// </summary>
    internal static DbConnInfoAndLock ProgramDatabase => CaseListDbOps.Open(CaseListDbOps.DataDirectory);

    /// <summary>
    /// One case's database: its files, their hashes and the packs imported into it.
    /// </summary>
    internal static DbConnInfoAndLock CaseDatabase(long caseId) => CaseListDbOps.Open(caseId.ToString());

    internal void SubscribeToProgress(Action<SimpleTwoStepProgressSnapshot> onProgress) => m_OnProgress += onProgress;

    /// <summary>
    /// Packs the case on a worker thread, passing each new progress snapshot on, and gives true
    /// when the pack was finished. The customer is the customer configuration's; cancel stops the
    /// packing between two pieces of a file, and the unfinished pack is removed.
    /// </summary>
    internal async Task<bool> Start(long caseId, DcCustomerBasicInfo customer, PacketDataTypes dataType, PacketCompressions compression,
        bool includeCaseInfo, bool includeNotes, bool includeCasePaks, bool includeCaseId, CancellationToken cancel)
    {
        m_Progress = new SimpleTwoStepProgress(string.Empty, SimplePercent.Zero, SimplePercent.Zero, cancel);
        m_Progress.UpdateMessage($"Packing case {caseId} ({dataType}, {compression})");
        var packing = Task.Run(() => Pack(caseId, customer, includeCaseInfo, includeNotes, includeCasePaks, includeCaseId));
        while (await Task.WhenAny(packing, Task.Delay(250)) != packing)
        {
            Report();
        }

        var header = await packing;
        m_Progress.UpdateMessage($"Case pack {m_FileNames.PackFile} written");
        Report();
        return header.Finished;
    }

    private void Report()
    {
        if (m_Progress.LatestIfUnhandled() is { } snapshot)
        {
            m_OnProgress?.Invoke(snapshot);
        }
    }

    private CasePackHeader Pack(long caseId, DcCustomerBasicInfo customer, bool includeCaseInfo, bool includeNotes, bool includeCasePaks, bool includeCaseId)
    {
        Guid uuid;
        string name, notes;
        using (var db = m_ProgramDb.GetReader())
        {
            uuid = Guid.Parse(db.QuerySingle<string>(new DbSqlText("SELECT Uuid FROM Cases WHERE Id = @caseId", new { caseId })));
            notes = db.QuerySingle<string>(new DbSqlText("SELECT Info FROM Cases WHERE Id = @caseId", new { caseId })) ?? string.Empty;
            name = CaseListDbOps.ReadCaseName(db, uuid) ?? string.Empty;
        }

        try
        {
            var files = CopyDatabase(m_CaseDb(caseId), includeCasePaks);
            var info = new CasePackInternalInfo(Guid.NewGuid(), CasePackPackageType.Standard, name,
                includeCaseId ? uuid : Guid.Empty, notes, customer.Uuid, customer.ShareName ?? string.Empty, customer.AbbreviatedName);
            if (includeNotes == false)
            {
                info = info.RemoveCaseInfo();
            }

            var options = new CasePackCreatorOptions(info, includeNotes, m_Password, PasswordIterations, includeCaseInfo,
                m_FileNames.PackFile, true, true);
            return CasePackHandler.CreatePack(options, m_FileNames.DatabaseFile, files, m_Progress, (_, _) => { });
        }
        catch
        {
            File.Delete(m_FileNames.PackFile);
            throw;
        }
        finally
        {
            File.Delete(m_FileNames.DatabaseFile);
        }
    }

    /// <summary>
    /// Copies the case's database beside the pack and keeps in the copy only the files that go
    /// into the pack, with their sizes on disk, and the folders that make the case's tree; gives
    /// the files in the order they are packed.
    /// </summary>
    private IReadOnlyList<PackedFile> CopyDatabase(DbConnInfoAndLock caseDb, bool includeCasePaks)
    {
        using var copy = new SqliteConnection($"Data Source={m_FileNames.DatabaseFile};Pooling=False");
        copy.Open();
        using (caseDb.WaitForLockToken())
        {
            caseDb.DbConn.BackupDatabase(copy);
        }

        copy.Execute("DELETE FROM CaseFiles WHERE DeletionActionId IS NOT NULL");
        if (includeCasePaks == false)
        {
            copy.Execute("DELETE FROM ImportedCasePacks");
        }

        var files = copy.Query<PackedFile>("SELECT * FROM CaseFiles WHERE FsoType = @File ORDER BY Id", new { File = (int)FsObjectType.File }).ToList();
        files.ForEach(x => x.FileSize = new FileInfo(x.LocalPath).Length);
        copy.Execute("UPDATE CaseFiles SET FileSize = @FileSize WHERE Id = @Id", files);
        return files;
    }
}

/// <summary>
/// One CaseFiles (or ImportedCasePacks) row of a pack's database, as the pack carries it.
/// </summary>
internal class PackedFile : ICasePackFile
{
    public long Id { get; set; }
    public long? ParentFolderId { get; set; }
    public FsObjectType FsoType { get; set; }
    public string Uuid { get; set; }
    public string OriginalUuid { get; set; }
    public string OriginalCustAbbrev { get; set; }
    public string Priority { get; set; }
    public string FileExtension { get; set; }
    public long FileSize { get; set; }
    public string LocalPath { get; set; }
    public string Info { get; set; }

    public CasePackTempId TempId => new(Id);
    public long OldId => Id;
    public string FileLocation => LocalPath;
    public GeneralCryptoShared.SimpleHash FileHash => null;
}
