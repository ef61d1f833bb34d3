using RalneVex.Authentication;
using VelreLio.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;

namespace VelreLio.Pools
{
    /// <summary>
    /// Record equality also compares the private delegate field, so replacing it with SetImportedFilesGetter
    /// changes equality.
    /// </summary>
    internal record CustomerMappingPool
    {
        private Func<IReadOnlyList<ImportedFileModel>> _importedFiles;

        /// <summary>
        /// Parameters map onto differently named members: SaveOldCaseInfo to SaveOldCase,
        /// CaseSetterAsync to SetCaseAsync, CheckedFilesUpdated to OnCheckedFilesUpdated.
        /// </summary>
        public CustomerMappingPool(Func<Window> GetWindow, Action<CaseModel> SaveOldCaseInfo, Func<CaseModel, Task> CaseSetterAsync, Action<BridgePropertyAuth> CheckedFilesUpdated, Func<IReadOnlyList<ImportedFileModel>> GetImportedFiles)
        {
            this.GetWindow = GetWindow;
            SaveOldCase = SaveOldCaseInfo;
            SetCaseAsync = CaseSetterAsync;
            OnCheckedFilesUpdated = CheckedFilesUpdated;
            _importedFiles = GetImportedFiles;
        }

        public Func<Window> GetWindow { get; init; }

        public Action<CaseModel> SaveOldCase { get; init; }

        public Func<CaseModel, Task> SetCaseAsync { get; init; }

        public Action<BridgePropertyAuth> OnCheckedFilesUpdated { get; init; }

        /// <summary>
        /// The folder on this machine whose files ProxyIterator.RenameFile imports into the case.
        /// </summary>
        public string MachineFolderPath { get; init; }

        /// <summary>
        /// Returns the delegate, not a list; callers invoke it to read the current imported files.
        /// </summary>
        public Func<IReadOnlyList<ImportedFileModel>> ImportedFilesGetter() => _importedFiles;

        public void SetImportedFilesGetter(Func<IReadOnlyList<ImportedFileModel>> importedFiles) => _importedFiles = importedFiles;

        public void Deconstruct(out Func<Window> GetWindow, out Action<CaseModel> SaveOldCaseInfo, out Func<CaseModel, Task> CaseSetterAsync, out Action<BridgePropertyAuth> CheckedFilesUpdated, out Func<IReadOnlyList<ImportedFileModel>> GetImportedFiles)
        {
            GetWindow = this.GetWindow;
            SaveOldCaseInfo = SaveOldCase;
            CaseSetterAsync = SetCaseAsync;
            CheckedFilesUpdated = OnCheckedFilesUpdated;
            GetImportedFiles = _importedFiles;
        }
    }
}
