using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GeneralCryptoShared;
using VelreLio.Models;
using RalneVex.Authentication;
using GeneralShared.Collections;
using VelreLio.States;
using TelmeVik.CasePackUtilities;
using VelreLio.Properties;

namespace RalneVex.Composer
{
    /// <summary>
    /// Holds a package's rules and the keyed lists built from it, all keyed by CasePackTempId.
    /// </summary>
    class Utils
    {
        readonly IReadOnlyList<StubPropertyAuth> _Rules;
        readonly FixedKeyedList<CasePackTempId, FieldTaskProperty> _Folders;
        readonly FixedKeyedList<CasePackTempId, FieldTaskProperty> _Files;

        internal FixedKeyedList<CasePackTempId, FieldTaskProperty> Folders() { return _Folders; }

        internal FixedKeyedList<CasePackTempId, FieldTaskProperty> Files() { return _Files; }

        internal IReadOnlyList<StubPropertyAuth> Rules() { return _Rules; }

        /// <summary>
        /// Each folder's and file's parent; the folder's entries come from no pack, so they carry no pack info.
        /// </summary>
        internal FixedKeyedList<CasePackTempId, AuthenticationModel> Parents()
            => _Folders.Concat(_Files).Select(static x => new AuthenticationModel(x.TempId, x.ParentFolderTempId, null!)).ToFixedKeyedList(static x => x.TempId);

        /// <summary>
        /// The folder and every entry under it (pattern narrows them by name) in order, the folder first, with
        /// temp ids from 1; the existing case gives the customer and the priority. Each file's rule is its hash.
        /// </summary>
        internal Utils(string? pattern, DirectoryInfo directory, WatcherAttrComp? existingCaseDb)
        {
            var entries = directory.EnumerateFileSystemInfos(pattern ?? "*", SearchOption.AllDirectories).Prepend(directory).ToList();
            var ids = entries.Select(static (x, i) => (Path.TrimEndingDirectorySeparator(x.FullName), new CasePackTempId(i + 1))).ToDictionary();
            var root = SplitEntries(entries.Select(x => new FieldTaskProperty
            {
                TempId = ids[Path.TrimEndingDirectorySeparator(x.FullName)],
                OriginalUuid = Guid.NewGuid(),
                OriginalCustAbbrev = existingCaseDb?.CustAbbrev!,
                Priority = existingCaseDb?.Priority.ToString()!,
                ParentFolderTempId = ids.TryGetValue(Path.GetDirectoryName(Path.TrimEndingDirectorySeparator(x.FullName)) ?? "", out var parent) ? parent : null,
                FsoType = x is DirectoryInfo ? FsObjectType.Folder : FsObjectType.File,
                FileExtension = x.Extension.TrimStart('.').ToLowerInvariant(),
                FileSize = x is FileInfo file ? file.Length : 0,
                LocalFilename = x.FullName,
            }), out _Folders, out _Files);
            _Folders = WithRootFirst(root, _Folders);
            _Rules = _Files.Select(static x => new StubPropertyAuth(x.TempId, SimpleHash.ComputeFromBytes(File.ReadAllBytes(x.LocalFilename), SimpleHashAlgorithm.Sha256))).ToList();
        }

        /// <summary>
        /// The root folder, when there is one, goes first in the list.
        /// </summary>
        static FixedKeyedList<CasePackTempId, FieldTaskProperty> WithRootFirst(
            FieldTaskProperty? root, FixedKeyedList<CasePackTempId, FieldTaskProperty> list)
            => root == null ? list : list.Prepend(root).ToFixedKeyedList(static x => x.TempId);

        /// <summary>
        /// C# requires both out lists to be assigned on every path before returning. Gives the root
        /// folder (the folder with no parent), the other folders in folders and the files in files.
        /// </summary>
        static FieldTaskProperty? SplitEntries(
            IEnumerable<FieldTaskProperty> entries,
            out FixedKeyedList<CasePackTempId, FieldTaskProperty> folders,
            out FixedKeyedList<CasePackTempId, FieldTaskProperty> files
            )
        {
            var all = entries.ToList();
            var root = all.FirstOrDefault(static x => x.FsoType == FsObjectType.Folder && x.ParentFolderTempId == null);
            folders = all.Where(x => x.FsoType == FsObjectType.Folder && x != root).ToFixedKeyedList(static x => x.TempId);
            files = all.Where(static x => x.FsoType == FsObjectType.File).ToFixedKeyedList(static x => x.TempId);
            return root;
        }

    }
}
