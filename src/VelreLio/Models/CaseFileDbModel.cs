using System;
using System.IO;

using VelreLio.Models;

using RalneVex.Composer;
using RalneVex.Polices;


using TelmeVik.CasePackUtilities;

using VelreLio;
using VelreLio.States;
using VelreLio.Resolver;


namespace VelreLio.Models;

public class CaseFileDbModel : MapSpecificationResolver {
    /// <summary>
    /// None of the factories set Id, so a new record holds 0 until it is assigned; FromSourceFile
    /// reads its parent's Id, so the parent needs its Id first.
    /// </summary>
    public long Id { get; set; }
    internal long? LatestPackId { get; init; }
    internal Guid? OriginalPackUuid { get; init; }
    internal Guid OriginalUuid { get; init; }
    internal string? OriginalCustAbbrev { get; init; }
    /// <summary>
    /// The factories never set both parent ids: directories get neither, FromFile sets only
    /// the folder and FromSourceFile only the parent file.
    /// </summary>
    internal long? ParentFolderId { get; set; }
    internal long? ParentFileId { get; set; }
    internal string? Priority { get; set; }
    internal FsObjectType FsoType { get; init; }
    internal FileOriginType FileOrigin { get; init; }
    /// <summary>
    /// This is the full path, not a bare file name.
    /// </summary>
    internal string Filename => this.LocalPath;
    internal VelreLio.States.Exception TestManager { get; set; } = null!;
    internal string FileExtension { get; init; } = null!;

    #region FSO Settings

    /// <summary>
    /// Size in bytes.
    /// </summary>
    internal long FileSize { get; init; }
    internal string LocalPath { get; init; } = null!;
    internal DateTimeOffset CreationTime { get; set; }
    internal long CreationActionId { get; set; }
    internal long? DeletionActionId { get; set; }

    #endregion FSO Settings

    /// <summary>
    /// Every factory leaves Info null.
    /// </summary>
    internal RuleAuthenticationPolicy? Info { get; set; }

    /// <summary>
    /// Parameterless constructor.
    /// </summary>
    internal CaseFileDbModel() { }

    /// <summary>
    /// Creates a CaseFile from a directory.
    /// </summary>
    internal static CaseFileDbModel FromDirectory(DirectoryInfo directory, long directorySize, WatcherAttrComp watcherAttributes) {
        // DateTime.UtcNow converts to a DateTimeOffset with a zero offset.
        var now = DateTime.UtcNow;
        var overriddenDirName = directory.GetOverriddenDirName(watcherAttributes.OverriddenDirName);
        // A null or empty MergeDirs result falls back to the directory's own lowercase extension;
        // otherwise the overridden name is used.
        var fileExtension = string.IsNullOrEmpty(directory.MergeDirs()) ? directory.LowerExtension() : overriddenDirName;
        // The full path: where the folder lies on this machine.
        var trimmedPath = directory.FullName;
        // A directory record starts with no pack, no parent and a fresh OriginalUuid.
        var caseFile = new CaseFileDbModel() {
            LatestPackId = null,
            OriginalPackUuid = null,
            OriginalUuid = Guid.NewGuid(),
            OriginalCustAbbrev = watcherAttributes.CustAbbrev,
            ParentFolderId = null,
            ParentFileId = null,
            Priority = watcherAttributes.Priority.ToString(),
            FsoType = FsObjectType.Folder,
            FileOrigin = FileOriginType.Standard,
            FileExtension = fileExtension,
            FileSize = directorySize,
            LocalPath = trimmedPath,
            CreationTime = now,
            CreationActionId = watcherAttributes.AcqActionId,
            DeletionActionId = null,
            Info = null
        };
        return caseFile;
    }

    /// <summary>
    /// Creates a CaseFile from a file.
    /// </summary>
    internal static CaseFileDbModel FromFile(DirectoryInfo directory, string overriddenDirName, long? latestPackId, long? parentFolderId, WatcherAttrComp watcherAttributes, string priority) => directory.FilePathOperationTemplate<string, CaseFileDbModel>(overriddenDirName, (fileInfo, overriddenFilename) => {
        // The full path, as in FromDirectory.
        var trimmedPath = fileInfo.FullName;
        // Arms are tried in order, so a .gz file inside the overridden directory still takes the
        // overridden name; the .gz test ignores case.
        overriddenFilename = fileInfo switch {
            var f when f.DirectoryName == watcherAttributes.OverriddenDirPath => watcherAttributes.OverriddenDirName!,
            var f when f.Name.ToLower().EndsWith(".gz") => f.LowerExtension(f.NameWithoutLowerExtension()),
            var f => f.LowerExtension()
        };

        var now = DateTime.UtcNow;
        // Each call gets a fresh OriginalUuid; the pack id and parent folder come from the caller
        // and may be null.
        var caseFile = new CaseFileDbModel() {
            LatestPackId = latestPackId,
            OriginalPackUuid = null,
            OriginalUuid = Guid.NewGuid(),
            OriginalCustAbbrev = watcherAttributes.CustAbbrev,
            ParentFolderId = parentFolderId,
            ParentFileId = null,
            Priority = priority,
            FsoType = FsObjectType.File,
            FileOrigin = FileOriginType.Standard,
            FileExtension = overriddenFilename.LowerExtension(),
            FileSize = fileInfo.Length,
            LocalPath = trimmedPath,
            CreationTime = now,
            CreationActionId = watcherAttributes.AcqActionId,
            DeletionActionId = null,
            Info = null
        };
        return caseFile;

    });

    /// <summary>
    /// Makes a CaseFileDbModel and copies tags to it.
    /// </summary>
    internal static CaseFileDbModel FromSourceFile(FileInfo file, string overriddenFilename, CaseFileDbModel sourceFile, CaseFileDbModel parentFile, WatcherAttrComp watcherAttributes, string priority) {
        var trimmedPath = file.FullName;
        // Same precedence as FromFile: overridden directory first, then .gz, then the plain
        // extension.
        overriddenFilename = file switch {
            var f when f.DirectoryName == watcherAttributes.OverriddenDirPath => watcherAttributes.OverriddenDirName!,
            var f when f.Name.ToLower().EndsWith(".gz") => f.LowerExtension(f.NameWithoutLowerExtension()),
            var f => f.LowerExtension()
        };

        var now = DateTime.UtcNow;
        // Pack ids and OriginalUuid are copied from sourceFile, so the new record shares its
        // origin identity; sourceFile and parentFile must not be null.
        var caseFile = new CaseFileDbModel() {
            LatestPackId = sourceFile.LatestPackId,
            OriginalPackUuid = sourceFile.OriginalPackUuid,
            OriginalUuid = sourceFile.OriginalUuid,
            OriginalCustAbbrev = watcherAttributes.CustAbbrev,
            ParentFolderId = null,
            ParentFileId = parentFile.Id,
            Priority = priority,
            FsoType = FsObjectType.File,
            FileOrigin = FileOriginType.Standard,
            FileExtension = overriddenFilename.LowerExtension(),
            FileSize = file.Length,
            LocalPath = trimmedPath,
            CreationTime = now,
            CreationActionId = watcherAttributes.AcqActionId,
            DeletionActionId = null,
            Info = null
        };
        return caseFile;
    }
}
