using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Net.Http;
using System.Text.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using System.IO;
using GeneralShared;
using VelreLio.Models;
using VelreLio.Shared;
using Microsoft.Data.Sqlite;
using RalneVex.Structs;
using Dapper;
using RalneVex.Watchers;
using RalneVex;
using System.IO.Compression;
using VelreLio.Resolver;
using VelreLio.States;
using RalneVex.Composer;
using VelreLio.Pools;
using MahApps.Metro.Controls;
using RalneVex.Authentication;
using VelreLio.Factories;
using RalneVex.Utilities;
using Exception = System.Exception;
using Brush = System.Windows.Media.Brush;

namespace VelreLio.Factories
{
    /// <summary>
    /// Provides methods to import files/folders (e.g. from a case package)
    /// </summary>
    internal partial class ProxyIterator
    {
        /// <summary>
        /// The file model of the most recent import. MapIntoFolder and ImportMachineFolder overwrite it;
        /// LogLastImportedFile, AddNotes and RenameFile read it.
        /// </summary>
        private ImportedFileModel m_LastImportedFile;

        private CaseFileImporter m_CaseFiles;

        internal ImportedFileModel ImportFolder { get; private set; }

        #region Constructors
        private CaseModel m_Case;
        private Account m_Account;
        private CustomerMappingPool m_CustomerPool;
        private Dispatcher m_UiDispatcher;

        private Dispatcher MainWindowDispatcher()
        {
            return MainMetroWindow().Dispatcher;
        }

        internal CaseModel CurrentCase() => m_Case;

        internal Account CurrentAccount() => m_Account;

        /// <summary>
        /// Looks up the log composer in the main window's visual tree, so it has to run on that
        /// window's dispatcher thread. Throws when there is no main window, when the child is
        /// missing, or when it is not yet initialized.
        /// </summary>
        internal LogComposerControl FindLogComposer()
        {
            var window = MainWindow();
            if (window is null)
                throw new Exception("Main window could not be found!");
            if (window.FindVisualChild("WatcherComposer") is LogComposerControl findLogComposer)
            {
                if (!findLogComposer.IsInitialized)
                    throw new Exception("LogComposer is not initialized yet");
                return findLogComposer;
            }
            throw new Exception("LogComposer could not be found");
        }

        private Window MainWindow () => Application.Current.MainWindow;

        /// <summary>
        /// Throws unless the main window is a MetroWindow.
        /// </summary>
        private MetroWindow MainMetroWindow()
        {
            if (!(MainWindow() is MetroWindow result))
                throw new Exception("Current Application Main window is no window object");
            return result;
        }
        
        /// <param name="customerPool">Correct case database connection</param>
        /// <param name="uiDispatcher">Main UI thread. Currently only used for UI callbacks</param>
        internal void SetCustomerPool(CustomerMappingPool customerPool, Dispatcher uiDispatcher)
        {
            m_CustomerPool = customerPool;
            m_UiDispatcher = uiDispatcher;
        }

        internal void SetAccount(Account account)
        {
            m_Account = account;
        }
        #endregion

        #region CasePackageReader

        /// <summary>
        /// The case must be set before its files are opened, because later steps read m_Case.
        /// The case's database is opened off the calling thread.
        /// </summary>
        internal async Task OpenCase(CaseModel caseModel)
        {
            m_Case = caseModel;
            await Task.Run(() => m_CaseFiles = new CaseFileImporter(StaticConnInfoAndLockPool.Get(caseModel.CaseId.ToString(), "CasePack View Data Directory"), caseModel.CaseId));
        }
        
        internal ImportedFileModel LastImportedFile() => m_LastImportedFile;

        /// <summary>
        /// Every call overwrites ImportFolder with a fresh lookup: the case's first folder, the one
        /// imports go into; null when the case has none.
        /// </summary>
        internal ImportedFileModel FindImportFolder()
        {
            ImportFolder = m_CaseFiles.Files().FirstOrDefault(x => x.FileSize == null);
            return ImportFolder;
        }

        internal IReadOnlyList<ImportedFileModel> CaseFiles() => m_CaseFiles.Files();

        /// <summary>
        /// The file types of the case's files: the customer configuration's type of the extension,
        /// else the extension in upper case, without the dot.
        /// </summary>
        internal IReadOnlyCollection<string> CaseFileExtensions => m_CaseFiles.Files().Select(x => Path.GetExtension(x.RelativePath))
            .Select(x => ExtensionToFileType?.ByKeyOrDefault(x) ?? x.TrimStart('.').ToUpperInvariant()).ToHashSet();

        /// <summary>
        /// The customer configuration's file type of an extension (".bcbxf" to "BCA").
        /// </summary>
        internal GeneralShared.Collections.FixedOrderedDictionary<string, string> ExtensionToFileType { get; set; }

        internal void SaveOldCaseInfo()
        {
            m_CustomerPool.SaveOldCase(m_Case);
        }
        
        internal Task RefreshAllCases()
        {
            return m_Account.RefreshAllCasesAsync(m_Case.CaseId);
        }
        #endregion

        internal async Task ShowDropMessage(ImportedFileModel file)
        {
            await Dispatcher.CurrentDispatcher.InvokeAsync(() => WindowHelpers.AskYesNo("src", "drop", "ok"));
        }

        internal async Task LogLastImportedFile()
        {
            await m_UiDispatcher.InvokeAsync(() => FindLogComposer().Logger.WriteAll(new[] { m_LastImportedFile }));
        }
        
        internal BridgePropertyAuth FileMapping() => BridgePropertyAuth.FromFiles(m_CaseFiles.Files());

        /// <summary>
        /// Order matters. All paths are imported concurrently, and RefreshAllCases runs only after every
        /// import has finished. Paths are made absolute first.
        /// With concurrent imports, m_LastImportedFile ends up holding whichever import finished
        /// last.
        /// </summary>
        internal async Task ImportPaths(IReadOnlyList<string> paths, ImportedFileModel folder)
        {
            await Task.WhenAll(paths.Select(async path => await MapIntoFolder(m_CaseFiles.Import(new FileInfo(path).FullName), folder)));
            await RefreshAllCases();
        }
        
        /// <summary>
        /// Maps the imported entries into the given folder when it is a folder of the case: each
        /// entry that lies beside it moves below it.
        /// </summary>
        internal async Task<bool> MapIntoFolder(IReadOnlyList<ImportedFileModel> files, ImportedFileModel folder)
        {
            var request = new ConnectionPatchPollRequest();
            m_LastImportedFile = folder;
            request.Strings.AddRange(files.Select(item => new ConnectionMockReceiver
            {
                Path = item.RelativePath,
                IsFolder = item.FileSize == null,
                Target = folder != null && folder.FileSize == null && !item.RelativePath.StartsWith(folder.RelativePath + "\\") && item.RelativePath != folder.RelativePath ? folder.RelativePath + item.RelativePath : null
            }));
            await ApplyMapping(JsonSerializer.Serialize(request));
            // True only when the folder is one of the mapped entries.
            return request.Strings.Any(entry => entry.Path == folder?.RelativePath);
        }

        /// <summary>
        /// A null or empty payload returns without work. A failed step ends the sync and its
        /// exception reaches the caller; the steps before it stay done. The order is folder
        /// renames, then file moves, then RefreshAllCases.
        /// </summary>
        internal async Task ApplyMapping(string mappingJson)
        {
            if (string.IsNullOrEmpty(mappingJson))
                return;
            var mappingRequest = JsonSerializer.Deserialize<ConnectionPatchPollRequest>(mappingJson);
            var dic = new Dictionary<string, ConnectionMockReceiver>();
            if (mappingRequest is ConnectionPatchPollRequest connectionPatchPollRequest)
            {
                foreach (var request in connectionPatchPollRequest.Strings)
                {
                    if (request.Target != null)
                        dic[request.Path] = request;
                }
                
                var existingFolderNames = m_CaseFiles.Files().Where(x => x.FileSize == null)
                    .Select(x => x.RelativePath).ToList();
                var folderMappings = dic.Where(x => x.Value.IsFolder);
                var folderMappingPairs = folderMappings as KeyValuePair<string, ConnectionMockReceiver>[] ?? folderMappings.ToArray();
                foreach (var value in folderMappingPairs)
                {
                    var folderMapping = value.Value;
                    var oldPath = folderMapping.Path;
                    var newPath = folderMapping.Target;
                    var folder = existingFolderNames.FirstOrDefault(x => x == oldPath);
                    if (folder != null)
                    {
                        m_CaseFiles.RenameFolder(folder, newPath);
                        // A folder is renamed at most once. A second mapping with the same old
                        // name finds nothing left to rename.
                        existingFolderNames.Remove(folder);
                    }
                }
                var filesUnderSpecificFolder = m_CaseFiles.Files();
                foreach (var file in filesUnderSpecificFolder)
                {
                    // Only files whose path matches a mapping entry's path are moved.
                    // All other files stay where they are.
                    if (file.FileSize != null && dic.TryGetValue(file.RelativePath, out var model))
                    {
                        m_CaseFiles.MoveFile(file.RelativePath, model.Target);
                    }
                }
                await RefreshAllCases();
            }
        }

        /// <summary>
        /// Any failure, including a mapping that does not hold the file, ends in one log entry on
        /// the UI dispatcher; nothing is rethrown.
        /// </summary>
        internal async Task AddNotes()
        {
            try
            {
                var response = await MapIntoFolder(new[] { m_LastImportedFile }, m_LastImportedFile);
                if (!response)
                    throw new Exception();
            }
            catch
            {
                await m_UiDispatcher.InvokeAsync(() =>
                {
                    FindLogComposer().Logger.Write(
                        $"There was a problem retrieving the file mapping for model \"{m_LastImportedFile.RelativePath}\". Please contact your administrator.",
                        Actions.InvokeTask.IntegratorTask);
                });
            }
        }
        
        /// <summary>
        /// Imports every file under MachineFolderPath recursively, one at a time, so
        /// m_LastImportedFile always matches the file being processed. onDone runs only if no
        /// import throws.
        /// </summary>
        internal async Task ImportMachineFolder(Action onDone)
        {
            async Task ImportFile(string file, List<string> postCreation)
            {
                var fileInfo = new FileInfo(file);
                // Matches by file name only, so same-named files in different subfolders map to
                // the same case file.
                var caseFile = m_CaseFiles.Files().FirstOrDefault(x => 
                    Path.GetFileName(x.RelativePath.Replace('\\', Path.DirectorySeparatorChar)) == fileInfo.Name);
                if (caseFile == null)
                {
                    await ImportWithoutChecksum();
                    return;
                }
                // On a size mismatch the file is still imported without checksum, but with a
                // warning and without being recorded in postCreation.
                if (fileInfo.Length != caseFile.FileSize)
                {
                    await ImportWithoutChecksum(
                        $"The file {caseFile.RelativePath} could not be imported, because its size is different in the Const-Engineering App." +
                        "Please contact your administrator.");
                    return;
                }
                m_LastImportedFile = caseFile;
                await MapIntoFolder(new[] { m_LastImportedFile }, m_LastImportedFile);
                postCreation.Add(caseFile.RelativePath);
                return;

                // all mappings can be set without checking the checksums
                async Task ImportWithoutChecksum(string warning = null)
                {
                    if (string.IsNullOrEmpty(warning))
                        postCreation.Add(fileInfo.Name);
                    if (warning != null)
                    {
                        var warnings = new List<string>
                        {
                            warning
                        };
                        m_UiDispatcher.Invoke(() => FindLogComposer().Logger.WriteAll(warnings, Actions.InvokeTask.IntegratorTask));
                    }
                    // For C:\m\sub\a.sp this records "\a.sp" in the case.
                    m_LastImportedFile = m_CaseFiles.Import(fileInfo.FullName)[0];
                    // Awaited, so the calling thread (the UI thread for RenameFile) is not blocked.
                    await MapIntoFolder(new[] { m_LastImportedFile }, m_LastImportedFile);
                }
            }
            var filesInValidDir = Directory.GetFiles(m_CustomerPool.MachineFolderPath, "*.*", SearchOption.AllDirectories).Where(x => x[^1] != '\\').ToList(); // remove folders that end with '\'
            var postCreationImport = new List<string>();
            foreach (var file in filesInValidDir)
                await ImportFile(file, postCreationImport);

            onDone();
        }

        internal async Task RenameFile()
        {
            var view = FindLogComposer();
            view.Logger.Start("Retrieving file mapping...");

            // Logs success and the mapping of the last imported file only after every file has
            // been processed.
            await ImportMachineFolder(() =>
            {
                view.Logger.Write("Synchronization of mappings successful.", Actions.InvokeTask.IntegratorTask);
                view.Logger.WriteAll(new[] { m_LastImportedFile });
            });
        }
        
        internal async Task CreateFolder(Action<ImportedFileModel> postCreation)
        {
            async Task ConfirmImport(Func<IEnumerable<ImportedFileModel>> retrieveDirectlySelectedFiles)
            {
                var selectedFilesMessage =
                    $"Are you sure you wanto to import following file(s) and it's mapping:{Environment.NewLine}";
                try
                {
                    // one should see, to which folder a file is mapped to
                    var mapping = FileMapping();
                    // Cleared once the mapping call succeeds, so the default question text
                    // survives only if FileMapping throws.
                    selectedFilesMessage = "";
                    // A case without files counts as missing. It is refreshed once through
                    // FindImportFolder and checked again.
                    var notSerialized =
                        mapping.BaseFiles() == null || mapping.BaseFiles().Count == 0;
                    if (notSerialized)
                    {
                        FindImportFolder();
                        mapping = FileMapping();
                        notSerialized =
                            mapping.BaseFiles() == null || mapping.BaseFiles().Count == 0;
                    }

                    if (notSerialized)
                        selectedFilesMessage = $"The mapping could not be retrieved. You want to be";
                    else
                    {
                        var counts = new Dictionary<string, int>(); // key: target folder, value: nr of selected files. For the statistics in the dialog below
                        foreach (var file in retrieveDirectlySelectedFiles())
                        {
                            var target = FindImportFolder()?.RelativePath ?? "";
                            if (counts.TryGetValue(target, out var currentCount))
                            {
                                counts[target]++;
                            }
                            else
                            {
                                counts[target] = 1;
                            }
                        }
                        // One line per target folder in ascending order. Three files into \f
                        // give "3 file(s) → \f\{customer}".
                        foreach (var count in counts.ToList().OrderBy(x => x.Key))
                        {
                            selectedFilesMessage +=
                                $"{count.Value} file(s) → {count.Key}\\{m_Case.CaseCustomer}{Environment.NewLine}";
                        }
                    }
                }
                catch (Exception)
                {
                    // ignored
                }
                finally
                {
                    // Runs even when building the message failed, so the user is always asked.
                    var askResult = await m_UiDispatcher.InvokeAsync(() =>
                            WindowHelpers.AskYesNo("Import past case ",
                                selectedFilesMessage,
                                $"{Environment.NewLine}{Environment.NewLine}Do you want to import the case now?",
                                dialog =>
                                {
                                    var findVisualChild = WindowHelpers.FindVisualChild<Label>(dialog, "ActionLabel");
                                    // Without the label the dialog keeps its default text.
                                    if (findVisualChild is null)
                                        return;
                                    findVisualChild.Content = "<--- Press Upload for import";
                                    findVisualChild.Foreground = (Brush)dialog.FindResource("Bleuet");
                                }, width: 250));

                    if (askResult == MessageBoxResult.Yes)
                    {
                        var result = retrieveDirectlySelectedFiles().Select(x => x.ComparedPath).ToList();
                        // Imports only when files are selected.
                        if (result.Count > 0)
                        {
                            await ImportPaths(result, FindImportFolder());
                            postCreation(m_LastImportedFile);
                        }
                    }
                }
            }

            await m_UiDispatcher.InvokeAsync(() => ConfirmImport(() => FindLogComposer().ImportsListView.SelectedItems.Cast<ImportedFileModel>().ToList())).Task.Unwrap();
        }

        /// <summary>
        /// Branches are checked in order: unresolved local files first, then mismatches, then the
        /// already-present check, then the user's confirmation. The logger is finalized in every
        /// case.
        /// </summary>
        internal async Task ImportSelected(Func<IEnumerable<ImportedFileModel>> selectedFiles)
        {
            var view = FindLogComposer();
            try
            {
                var selected = m_UiDispatcher.Invoke(() => selectedFiles().ToList());
                // Runs the comparison off the UI thread.
                var (localDifferences, differences) = await Task.Run(() => m_CaseFiles.Compare(selected));

                async Task ImportFiles(string warning)
                {
                    view.Logger.WriteAll(differences);
                    view.Logger.Write(warning, Actions.InvokeTask.IntegratorTask);
                    // The selection is read on the dispatcher thread. Mismatched and unresolved
                    // files are excluded from the import.
                    var selectedFiles = await m_UiDispatcher.InvokeAsync(() => FindLogComposer().ImportsListView.SelectedItems.Cast<ImportedFileModel>().Except(differences).Except(localDifferences).ToList());
                    await ImportPaths(selectedFiles.Select(x => x.ComparedPath).ToList(), FindImportFolder());
                    view.Logger.Write("Import completed", Actions.InvokeTask.IntegratorTask);
                }
                
                if (localDifferences.Any())
                {
                    if (await m_UiDispatcher.InvokeAsync(() => WindowHelpers.AskYesNo(caption: "UI task Error",
                            message: $"Some local files we want to import could not be resolved in the system.{Environment.NewLine}" +
                                     $"Please contact your system administrator for assistance."
                    ))== MessageBoxResult.Yes)
                        await ImportFiles("Import of problem-free files was done.");
                }
                else if (differences.Any())
                {                    
                    view.Logger.WriteAll(differences);
                    
                    if (await m_UiDispatcher.InvokeAsync(() => WindowHelpers.AskYesNo(caption: "Merge conflict",
                            message: $"The SPs and SPF files of the case package do not match to the import file of the customer.{Environment.NewLine}" +
                                     $"Should I take the new values from the app for the app import?",
                            onNo: () =>
                            {
                                view.Logger.Write($"No files have been imported yet.", Actions.InvokeTask.IntegratorTask);
                            },
                            width: 450))== MessageBoxResult.Yes)
                        await ImportFiles("Complete import has been executed.");
                }
                else if (selected.Any() && m_CaseFiles.Contains(selected))
                {
                    view.Logger.Write($"SP and SPF files already present in app with equivalent values.", Actions.InvokeTask.IntegratorTask);
                }
                else if (await m_UiDispatcher.InvokeAsync(() => WindowHelpers.AskYesNo("Import", "Do you want to import the selected files?")) != MessageBoxResult.Yes)
                    view.Logger.Write("You canceled the import.", Actions.InvokeTask.IntegratorTask);
                else if (selected.Any())
                {
                    var carriers = selected.Select(x => x.ComparedPath).ToList();
                    await ImportPaths(carriers, FindImportFolder());
                    view.Logger.Write($"Import of problem-free files has been executed.", Actions.InvokeTask.IntegratorTask);
                }
                else
                    view.Logger.Write("No file selected.", Actions.InvokeTask.IntegratorTask);
            }
            catch(Exception ex)
            {
                view.Logger.Write(ex.Message, Actions.InvokeTask.IntegratorTask);
            }
            finally
            {
                view.Logger.End();
            }
        }
    }
}
