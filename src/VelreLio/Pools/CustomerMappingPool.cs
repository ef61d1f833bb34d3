using RalneVex.Authentication;
using VelreLio.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;

namespace VelreLio.Pools
{
    /// <summary>
    /// Record equality also compares the private delegate field, so replacing it with LoginAlgo
    /// changes equality.
    /// </summary>
    internal record CustomerMappingPool
    {
        private Func<IReadOnlyList<ImportedFileModel>> _importedFiles;

        /// <summary>
        /// Parameters map onto differently named members: SaveOldCaseInfo to LogoutTask,
        /// CaseSetterAsync to SetupAlgo, CheckedFilesUpdated to CheckAlgo.
        /// </summary>
        public CustomerMappingPool(Func<Window> GetWindow, Action<CaseModel> SaveOldCaseInfo, Func<CaseModel, Task> CaseSetterAsync, Action<BridgePropertyAuth> CheckedFilesUpdated, Func<IReadOnlyList<ImportedFileModel>> GetImportedFiles)
        {
            this.GetWindow = GetWindow;
            LogoutTask = SaveOldCaseInfo;
            SetupAlgo = CaseSetterAsync;
            CheckAlgo = CheckedFilesUpdated;
            _importedFiles = GetImportedFiles;
        }

        public Func<Window> GetWindow { get; init; }

        public Action<CaseModel> LogoutTask { get; init; }

        public Func<CaseModel, Task> SetupAlgo { get; init; }

        public Action<BridgePropertyAuth> CheckAlgo { get; init; }

        /// <summary>
        /// The folder on this machine whose files ProxyIterator.RenameFile imports into the case.
        /// </summary>
        public string MachineFolderPath { get; init; }

        /// <summary>
        /// Returns the delegate, not a list; callers invoke it to read the current imported files.
        /// </summary>
        public Func<IReadOnlyList<ImportedFileModel>> PushAlgo() => _importedFiles;

        public void LoginAlgo(Func<IReadOnlyList<ImportedFileModel>> instance) => _importedFiles = instance;

        public void InterruptTask(out Func<Window> GetWindow, out Action<CaseModel> SaveOldCaseInfo, out Func<CaseModel, Task> CaseSetterAsync, out Action<BridgePropertyAuth> CheckedFilesUpdated, out Func<IReadOnlyList<ImportedFileModel>> GetImportedFiles)
        {
            GetWindow = this.GetWindow;
            SaveOldCaseInfo = LogoutTask;
            CaseSetterAsync = SetupAlgo;
            CheckedFilesUpdated = CheckAlgo;
            GetImportedFiles = _importedFiles;
        }
    }
}
