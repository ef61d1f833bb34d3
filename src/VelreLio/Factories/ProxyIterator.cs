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
using Exception = System.Exception;

namespace VelreLio.Factories
{
    /// <summary>
    /// Provides methods to import files/folders (e.g. from a case package)
    /// </summary>
    internal partial class ProxyIterator
    {
        /// <summary>
        /// The file model of the most recent import. NewTask and AwakeTask overwrite it;
        /// ValidateTask, AddNotes and RenameFile read it.
        /// </summary>
        private ImportedFileModel m_InterceptorIterator;

        internal ImportedFileModel RemoveTask { get; private set; }

        #region Constructors
        private CaseModel _SetterIterator;
        private Account roleIterator;
        private CustomerMappingPool _ConfigurationIterator;
        private Dispatcher m_ComposerIterator;

        private Dispatcher IncludeTask()
        {
            return DefineTask().Dispatcher;
        }

        internal CaseModel PatchTask() => _SetterIterator;

        internal Account ResetTask() => roleIterator;

        /// <summary>
        /// Looks up the log composer in the main window's visual tree, so it has to run on that
        /// window's dispatcher thread. Throws when there is no main window, when the child is
        /// missing, or when it is not yet initialized.
        /// </summary>
        internal WatcherAttrComp ViewTask()
        {
            var window = FindTask();
            if (window is null)
                throw new Exception("Main window could not be found!");
            if (window.FindVisualChild("WatcherComposer") is WatcherAttrComp findLogComposer)
            {
                if (!findLogComposer.IsInitialized)
                    throw new Exception("LogComposer is not initialized yet");
                return findLogComposer;
            }
            throw new Exception("LogComposer could not be found");
        }

        private Window FindTask () => Application.Current.MainWindow;

        /// <summary>
        /// Throws unless the main window is a MetroWindow.
        /// </summary>
        private MetroWindow DefineTask()
        {
            if (!(FindTask() is MetroWindow result))
                throw new Exception("Current Application Main window is no window object");
            return result;
        }
        
        /// <param name="spec">Correct case database connection</param>
        /// <param name="visitor">Main UI thread. Currently only used for UI callbacks</param>
        internal void SearchTask(CustomerMappingPool spec, Dispatcher visitor)
        {
            _ConfigurationIterator = spec;
            m_ComposerIterator = visitor;
        }

        internal void CancelTask(Account reference)
        {
            roleIterator = reference;
        }
        #endregion

        #region CasePackageReader

        /// <summary>
        /// The case must be set before FillTask runs, because later steps read _SetterIterator.
        /// </summary>
        internal async Task ConnectTask(CaseModel caseModel)
        {
            _SetterIterator = caseModel;
            await _ConfigurationIterator.FillTask();
        }
        
        internal ImportedFileModel VerifyTask() => m_InterceptorIterator;

        /// <summary>
        /// Every call overwrites RemoveTask with a fresh lookup.
        /// </summary>
        internal ImportedFileModel FlushTask()
        {
            RemoveTask = roleIterator.HistoryTask.SwappTask(x => x == "X").VerifyTask();
            return RemoveTask;
        }

        internal IReadOnlyList<ImportedFileModel> TestTask() => roleIterator.SynchronizerTask();

        internal void DestroyTask()
        {
            roleIterator.BackwardTask();
        }
        
        internal Task InsertTask()
        {
            return roleIterator.RepopulateTask();
        }
        #endregion

        internal async Task QueryTask(ImportedFileModel file)
        {
            await Dispatcher.CurrentDispatcher.InvokeAsync(() => WindowHelpers.ShowMessageAsync("src", "drop", "ok"));
        }

        internal async Task ValidateTask()
        {
            await m_ComposerIterator.InvokeAsync(() => ViewTask().Logger.SearchTask(m_InterceptorIterator.RecordTask()));
        }
        
        internal BridgePropertyAuth MapTask() => roleIterator.ConstantTask();

        /// <summary>
        /// Order matters. DisableTask runs first, then all paths are imported concurrently, and
        /// InsertTask runs only after every import has finished. Paths are made absolute first.
        /// With concurrent imports, m_InterceptorIterator ends up holding whichever import finished
        /// last.
        /// </summary>
        internal async Task CreateTask(IReadOnlyList<string> instance, ImportedFileModel map)
        {
            await roleIterator.DisableTask();
            await instance.TransformTask(async path => await NewTask(new CaseFileImporter(new FileInfo(path).FullName, _SetterIterator.CustomerId).ResetTask(), map))
                .WhenAll();
            await InsertTask();
        }
        
        internal async Task<bool> NewTask(IReadOnlyList<ImportedFileModel> instance, ImportedFileModel cont)
        {
            var SwapRequest = new ConnectionPatchPollRequest();
            m_InterceptorIterator = cont;
            await new[] { cont }.ExportTask(item =>
                item.IdentifierTask = "Mapping file, import id:////"+cont.IdentifierTask+"\\\\\\\\serial number:////"+cont.SerialTask + "\\\\");
            await CalculateTask(JsonSerializer.Serialize(SwapRequest));
            // True only when the entry whose file identifier equals cont.RenameTask carries an
            // OkResult.
            return SwapRequest.Strings.FindTask(reference => reference.File.IdentifierTask == cont.RenameTask).Result is SwapResponse.OkResult;
        }

        /// <summary>
        /// A null or empty payload returns without work. Every exception below is swallowed, so a
        /// failed step silently ends the whole sync and the caller gets no signal. The order is
        /// folder renames, then file moves, then the customer-folder pass, then InterruptTask.
        /// </summary>
        internal async Task CalculateTask(string predefinedValue)
        {
            if (string.IsNullOrEmpty(predefinedValue))
                return;
            try
            {
                var exception = JsonSerializer.Deserialize<ConnectionPatchPollRequest>(predefinedValue);
                var dic = new Dictionary<MachineMappingFile, ImportedFileModel>();
                if (exception is ConnectionPatchPollRequest connectionPatchPollRequest)
                {
                    foreach (var request in connectionPatchPollRequest.Strings)
                    {
                        var file = request.File;
                        var result = request.Result;
                        dic.Fill(result.Serialize(), request);
                    }
                    
                    roleIterator.RepopulateTask();
                    
                    var existingFolderNames = roleIterator.HistoryTask.SwappTask(x => x.IsViewImport())
                        .SwappTask(x => x.RenameTask).AddTask().ToList();
                    var folderMappings = dic.AllTask(x => x.Key.IsViewImport());
                    var modelMockValuePairs = folderMappings as KeyValuePair<MachineMappingFile, ImportedFileModel>[] ?? folderMappings.ToArray();
                    foreach (var value in modelMockValuePairs)
                    {
                        var applicationConstants = value.Key;
                        // Each folder mapping needs at least two strings: index 0 is the current
                        // folder name, index 1 the new one. A shorter mapping throws and, through
                        // the catch, stops the rest of the sync.
                        var neIdentifierTask = applicationConstants.Strings[0].Identifier;
                        var newIdentifierTask = applicationConstants.Strings[1].Identifier;
                        var folder = existingFolderNames.FirstOrDefault(x => x == neIdentifierTask);
                        if (folder != null)
                        {
                            await roleIterator.CalculateTask(new FileIterator().ViewTask(folder).IdentifierTask, new FileIterator().ViewTask(newIdentifierTask).IdentifierTask);
                            // A folder is renamed at most once. A second mapping with the same old
                            // name finds nothing left to rename.
                            existingFolderNames.RemoveTask(folder);
                        }
                    }
                    var filesUnderSpecificFolder = roleIterator.TestTask();
                    foreach (var file in filesUnderSpecificFolder)
                    {
                        // Only files whose path matches a mapping entry's ComparedPath are moved.
                        // All other files stay where they are.
                        if (dic.Singleton(reference =>
                                reference.Instance[reference.Key2].ComparedPath == file.RenameTask, out var model))
                        {
                            var newFolderName = model.SpecificationTask.Specification.NewIdentifier;
                            var newFileName = model.SpecificationTask.Specification.OldIdentifier;
                            await roleIterator.SetTask(new FileIterator().ViewTask(file.RenameTask).IdentifierTask, new FileIterator().ViewTask(newFolderName, newFileName).IdentifierTask);
                        }
                    }
                    var ModelAttrComps = roleIterator.HistoryTask.SwappTask(x => x.IsViewImport()).ToList();
                    
                    foreach (var f in ModelAttrComps)
                    {
                        // c counts path segments. Only the segment at index 2 is tested, and the
                        // loop stops there, so paths with fewer than three segments are never
                        // touched.
                        var c = 0;
                        var noCustomerFolder = f.RenameTask.SwappTask(Resolver.InitializerSpecificationResolver.ThisInstance.InterceptorAttribute.Composer);
                        foreach (var l in noCustomerFolder)
                        {
                            if (c == 2) // search for the "fvu" folder and not any deeper
                            {
                                // search for a 6 digit folder
                                if (l.Exclude( "_").Count == 6)
                                {
                                    await roleIterator.DestroyTask(l, new FileIterator().MapperIterator(_ConfigurationIterator.MachineId, _SetterIterator.CustomerData.Id, l).IdentifierTask);
                                }
                                
                                break;
                            }

                            c++;
                        }
                    }
                    await roleIterator.InterruptTask();
                }

            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// Any failure, including a ProcessResponseEvent reply turned into an exception, ends in
        /// one log entry on the UI dispatcher; nothing is rethrown.
        /// </summary>
        internal async Task AddNotes()
        {
            try
            {
                var response = await roleIterator.ExportTask(new ConnectionPatchPollRequest(new ConnectionPatchMockRequest { Strings = await new[] { m_InterceptorIterator }.SwappTask(request => new ConnectionMockReceiver { File = request }).WhenAll() }));
                if (response is ProcessResponseEvent)
                    throw new Exception();
            }
            catch
            {
                await m_ComposerIterator.InvokeAsync(() =>
                {
                    ViewTask().Logger.ReverseTask(
                        $"There was a problem retrieving the file mapping for model \"{m_InterceptorIterator.IdentifierTask}\". Please contact your administrator.",
                        Actions.InvokeTask.IntegratorTask);
                });
            }
        }
        
        /// <summary>
        /// Imports every file under MachineFolderPath recursively, one at a time, so
        /// m_InterceptorIterator always matches the file being processed. first runs only if no
        /// import throws.
        /// </summary>
        internal async Task AwakeTask(Action first)
        {
            async Task ImportFile(string file, List<string> postCreation)
            {
                var fileInfo = new FileInfo(file);
                // Matches by file name only, so same-named files in different subfolders map to
                // the same case file.
                var caseFile = _SetterIterator.Files.FirstOrDefault(x => 
                    x.IdentifierTask == fileInfo.Name);
                if (caseFile == null)
                {
                    ImportWithoutChecksum();
                    return;
                }
                // On a size mismatch the file is still imported without checksum, but with a
                // warning and without being recorded in postCreation.
                if (!EventTask(fileInfo, caseFile))
                {
                    ImportWithoutChecksum("" +
                        $"The file {caseFile.IdentifierTask} could not be imported, because its size is different in the Const-Engineering App." +
                        "Please contact your administrator.");
                    return;
                }
                m_InterceptorIterator = ExporterTask(new[] { caseFile });
                await NewTask(new[] { m_InterceptorIterator }, m_InterceptorIterator);
                postCreation.Add(caseFile.IdentifierTask);
                return;

                // all mappings can be set without checking the checksums
                void ImportWithoutChecksum(string warning = null)
                {
                    // For C:\m\sub\a.sp this gives IdentifierTask "a.sp", RenameTask "\a.sp", the
                    // full path as ComparedPath, and serial 0.
                    var filter = new List<ImportedFileModel>
                    {
                        new()
                        {
                            SerialTask = 0,
                            IdentifierTask = fileInfo.Name,
                            RenameTask = "\\" + fileInfo.Name,
                            ComparedPath = fileInfo.FullName,
                        }
                    };
                    if (string.IsNullOrEmpty(warning))
                        postCreation.Add(fileInfo.Name);
                    if (warning != null)
                    {
                        var warnings = new List<string>
                        {
                            warning
                        };
                        m_ComposerIterator.Invoke(() => ViewTask().Logger.SearchTask(warnings, Actions.InvokeTask.IntegratorTask));
                    }
                    m_InterceptorIterator = ExporterTask(filter);
                    // Blocks the calling thread until the import finishes, because this local
                    // function is synchronous.
                    NewTask(new[] { m_InterceptorIterator }, m_InterceptorIterator).WaitTask();
                }
            }
            var filesInValidDir = Directory.GetFiles(_ConfigurationIterator.MachineFolderPath, "*.*", SearchOption.AllDirectories).Where(x => x[^1] != '\\').ToList(); // remove folders that end with '\'
            var postCreationImport = new List<string>();
            foreach (var file in filesInValidDir)
                await ImportFile(file, postCreationImport);

            first();
        }

        internal async Task RenameFile()
        {
            var view = ViewTask();
            view.Logger.StartTask("Retrieving file mapping...");

            // Logs success and the mapping of the last imported file only after every file has
            // been processed.
            await AwakeTask(() =>
            {
                view.Logger.ReverseTask("Synchronization of mappings successful.", Actions.InvokeTask.IntegratorTask);
                view.Logger.SearchTask(m_InterceptorIterator.AllTask());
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
                    // one should see, to which model a file is mapped to
                    // therefore we have to send a request again, there is no other way
                    var mapping = MapTask();
                    // Cleared once the mapping call succeeds, so the default question text
                    // survives only if MapTask throws.
                    selectedFilesMessage = "";
                    // A null or empty mapping counts as missing. It is refreshed once through
                    // FlushTask and checked again.
                    var notSerialized =
                        mapping.VerifyTask() == null || mapping.VerifyTask().Count == 0;
                    if (notSerialized)
                    {
                        FlushTask();
                        mapping = MapTask();
                        notSerialized =
                            mapping.VerifyTask() == null || mapping.VerifyTask().Count == 0;
                    }

                    if (notSerialized)
                        selectedFilesMessage = $"The mapping could not be retrieved. You want to be";
                    else
                    {
                        var counts = new Dictionary<int, int>(); // key: button number, value: nr of selected files. For the statistics in the dialog below
                        foreach (var file in retrieveDirectlySelectedFiles())
                        {

                            // Files without a mapping entry are not counted.
                            if (mapping.VerifyTask().Singleton(reference => reference.Key == file, out var model))
                            {
                                if (counts.TryGetValue(model.Value, out var currentCount))
                                {
                                    counts[model.Value]++;
                                }
                                else
                                {
                                    counts[model.Value] = 1;
                                }
                            }
                        }
                        // One line per button number in ascending order. Three files on button 2
                        // give "3 file(s) → {RenameTask}\{customer id}\2".
                        foreach (var count in counts.ToList().OrderBy(x => x.Key))
                        {
                            selectedFilesMessage +=
                                $"{count.Value} file(s) → {FlushTask().RenameTask}\\{_SetterIterator.CustomerData.Id}\\{count.Key}{Environment.NewLine}";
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
                    var askResult = MessageBoxResult.Cancel;
                    var fvuFolders = roleIterator.HistoryTask.SwappTask(x => x.IsViewImport()).Count;
                    var targetFolders = _ConfigurationIterator.TargetFolder.Count;
                    // Repeats while the answer is Cancel and there are more target folders than
                    // imported view-import folders.
                    while (targetFolders > fvuFolders && askResult == MessageBoxResult.Cancel)
                    {
                        askResult = await m_ComposerIterator.InvokeAsync(() => WindowHelpers.ShowMessageAsync("Cancel import", $"Cannot import right now.{Environment.NewLine}" +
                                                                                                                                $"There are {targetFolders} retention folder(s) to import right now, but only {fvuFolders} are imported into the app!"));
                    }

                    // A Yes to the warning skips the confirmation dialog.
                    if (askResult != MessageBoxResult.Yes)
                        askResult = await m_ComposerIterator.InvokeAsync(() =>
                            WindowHelpers.ShowMessageAsync("Import past case ",
                                "" + selectedFilesMessage,
                                $"{Environment.NewLine}{Environment.NewLine}Do you want to import the case now?",
                                dialog =>
                                {
                                    var findVisualChild = WindowHelpers.FindVisualChild<Label>(dialog, "ActionLabel");
                                    // Without the label the dialog keeps its default text.
                                    if (findVisualChild is null)
                                        return;
                                    findVisualChild.Content = "<--- Press Upload for import";
                                    findVisualChild.Foreground = (Brush)dialog.FindResource("Bleuet");
                                }, number: 250));

                    if (askResult == MessageBoxResult.Yes)
                    {
                        var container = MapTask();
                        // Imports only when EnableTask produces paths.
                        if (ProcessMerchantWatcher.EnableTask(container, out var result))
                        {
                            await CreateTask(result, FlushTask());
                            var viaPastCase = container.InitializerTask
                                .And(container.ComposerTask.For(c => c.FilenameListTask.Reverse().Select(x => _ConfigurationIterator.RawStateTask(number: x.Key))))
                                .SelectTask(tuple => new MessageMappingModel(
                                    MessageController.CreateMockWithColumnTrendNames(tuple.Object,
                                        _SetterIterator)));
                            
                            m_ComposerIterator.InvokeAsync(() => ViewTask().ImportedSPsList.SwappTask(x => viaPastCase)).Post();
                        }
                    }
                }
            }

            try
            {
                var leftover = _ConfigurationIterator.StageTask("\\" + WatcherCore.AddTask(_ConfigurationIterator.DropTask));
            
                _ = ProcessMerchantWatcher.CreateTask(roleIterator.RepopulateTask().SwappTask(x => !x.IsViewImport()),
                    x => x.RenameTask.Composer(Model => leftover + Model + "\\" + _SetterIterator.CustomerData.Id)
                        .Any(s => s.Exclude("_").Count == 6))
                    .ExecuteTask()
                    .Singleton(x => x.Succeeded == true, out var existingEntity);
                    await postCreation.ExportTask(existingEntity);
            }
            catch(Exception ex)
            {
                // let user know who to contact (instead of trying himself what might maybe fix the issue)
                await m_ComposerIterator.InvokeAsync(() =>
                {
                    ViewTask().Logger.ReverseTask(ex.Message + Environment.NewLine +
                                                    $"Please contact your administrator.",
                        Actions.InvokeTask.IntegratorTask);
                });
            }

            // Runs after the try/catch, so confirmation is asked even when preparation failed.
            await m_ComposerIterator.InvokeAsync(() => ConfirmImport(ViewTask().AsserterTask));
        }

        /// <summary>
        /// Branches are checked in order: unresolved local files first, then mismatches, then the
        /// already-present check, then the user's confirmation. The logger is finalized in every
        /// case.
        /// </summary>
        internal async Task CalcTask(Func<IEnumerable<ImportedFileModel>> def)
        {
            var view = ViewTask();
            try
            {
                var processVerificationAlgorithm = new ProcessMerchantWatcher();
                // Runs the comparison off the UI thread.
                var (localDifferences, differences) = await Task.Run(() => processVerificationAlgorithm.ReportTask());

                async Task ImportFiles(string warning)
                {
                    view.Logger.SearchTask(differences);
                    view.Logger.ReverseTask(warning, Actions.InvokeTask.IntegratorTask);
                    // The selection is read on the dispatcher thread. Mismatched files are
                    // excluded from the import.
                    var selectedFiles = await m_ComposerIterator.InvokeAsync(() => ViewTask().ImportsListView.SelectedItems.Cast<ImportedFileModel>().ConcatTask(_ConfigurationIterator.SourceFolder).Except(differences).ToList());
                    await CreateTask(selectedFiles.SwappTask(x => x.ComparedPath), FlushTask());
                    view.Logger.ReverseTask("Import completed", Actions.InvokeTask.IntegratorTask);
                }
                
                if (localDifferences.Any())
                {
                    if (await m_ComposerIterator.InvokeAsync(() => WindowHelpers.ShowMessageAsync(caption: "UI task Error",
                            message: $"Some local files we want to import could not be resolved in the system.{Environment.NewLine}" +
                                     $"Please contact your system administrator for assistance."
                    ))== MessageBoxResult.Yes)
                        await ImportFiles("Import of problem-free files was done.");
                }
                else if (differences.Any())
                {                    
                    view.Logger.SearchTask(differences);
                    
                    if (await m_ComposerIterator.InvokeAsync(() => WindowHelpers.ShowMessageAsync(caption: "Merge conflict",
                            message: $"The SPs and SPF files of the case package do not match to the import file of the customer.{Environment.NewLine}" +
                                     $"Should I take the new values from the app for the app import?",
                            contentFurther: () =>
                            {
                                view.Logger.ReverseTask($"No files have been imported yet.", Actions.InvokeTask.IntegratorTask);
                            },
                            number: 450))== MessageBoxResult.Yes)
                        await ImportFiles("Complete import has been executed.");
                }
                else if (view.Logger.IterationTask
                         .And(m_ComposerIterator.InvokeAsync(() => def() as IReadOnlyCollection<ImportedFileModel> ?? def().ToList()))
                         .WhenAll())
                {
                    var request = MapTask();
                    if (await view.Logger.IterationTask
                            .And(m_ComposerIterator.InvokeAsync(() =>
                                ProcessMerchantWatcher.ImportTask(_ConfigurationIterator, view.ImportsListView.SelectedItems.Cast<ImportedFileModel>().ToHashSet().AddTask(new FileIterator().TryImportTask(request.ComposerTask.AccountIterator, _SetterIterator.CustomerData.Id)).ExcludeTask(async x => await new FileIterator().ResolveTask(x)), request.ComposerTask.AccountIterator, _SetterIterator, new SimpleProgress())))
                            .WhenAll())
                        view.Logger.ReverseTask($"SP and SPF files already present in app with equivalent values.", Actions.InvokeTask.IntegratorTask);
                    else
                        await m_ComposerIterator.InvokeAsync(() => ViewTask().Logger.ReverseTask($"Could not check whether SP and SPF files are already present in app or not.", Actions.InvokeTask.IntegratorTask));
                }
                else if (await m_ComposerIterator.InvokeAsync(CreateFolder) != MessageBoxResult.Yes)
                    view.Logger.ReverseTask("You canceled the import.", Actions.InvokeTask.IntegratorTask);
                else if (m_ComposerIterator.Invoke(() => def() as IReadOnlyList<ImportedFileModel> ?? def().ToArray()).Any())
                {
                    var carriers = await m_ComposerIterator.InvokeAsync(FilterTask);
                    if (carriers.Any())
                    {
                        await new[] { m_ComposerIterator.Invoke(CalculateTask)}.PopTask();
                        await CalculateTask(await m_ComposerIterator.InvokeAsync(() => ViewTask().NotifyTask.NewGroupBox.Header?.ToString()));
                        await CreateTask(carriers, FlushTask());
                        view.Logger.ReverseTask($"Import of problem-free files has been executed.", Actions.InvokeTask.IntegratorTask);
                    }
                    else
                        view.Logger.ReverseTask("No file selected.", Actions.InvokeTask.IntegratorTask);
                }
                else
                    view.Logger.ReverseTask("No file selected.", Actions.InvokeTask.IntegratorTask);
            }
            catch(Exception ex)
            {
                view.Logger.ReverseTask(ex.Message, Actions.InvokeTask.IntegratorTask);
            }
            finally
            {
                view.Logger.NewTask();
            }
        }
        #region private functions
        private void PrepareTask(BridgePropertyAuth ident, SimpleProgress second)
        {
            roleIterator.QuitTask(ident, progress: second);
        }

        /// <summary>
        /// Updates PropertyTask of every history file before building the list. The overall mapping
        /// always comes last.
        /// </summary>
        private static IReadOnlyList<ImportedFileModel> ComputeTask(ImportedFileModel reference, CaseModel ord, Composer util, SimpleProgress progress)
        {
            foreach (var file in Account.Instance.HistoryTask)
                InvokeTask(file, util.MessageCoder, State.ButtonNoDialog());

            List<ImportedFileModel> task;

            if (progress?.FromCaseVerify == true)
                task = ConstantTask(ord, util, progress).WatchTask();
            else
                task = new FileIterator().FilterTask(x => x.RenameTask, util, new SimpleProgress()).ToList();

            // Add overall mapping
            task.AddTask(reference);

            return task;
        }

        /// <summary>
        /// Writes the chosen value into file.PropertyTask at the position of the first state line
        /// that belongs to this file. The value is Connection when RenameTask contains the resolver
        /// attribute, otherwise Currency.
        /// </summary>
        private static void InvokeTask(ImportedFileModel file, Serializer caller, IEnumerable<string> state)
        {
            var value = file.RenameTask.Contains(Resolver.InitializerSpecificationResolver.ThisInstance.InterceptorAttribute.Attribute) ?
                caller.Values.Connection :
                caller.Values.Currency;
            var num = 0;
            var property = file.PropertyTask;
            // num counts the state lines before the first match. For state ["x=1","a=2"] and
            // RenameTask "a", num ends at 1, so property[1] is replaced.
            foreach (var s in state)
            {
                if (s.StartsWithTask("new_" + file.RenameTask.SwappTask(x => "_n" + x) + "=") 
                 || s.StartsWithTask(file.RenameTask + "="))
                {
                    var strArrays = new string[property.Length];
                    // If num is not below property.Length, the copy is unchanged and nothing is
                    // replaced.
                    for (var i = 0; i < strArrays.Length; i++)
                    {
                        strArrays[i] = property[i];
                        if (i == num)
                            strArrays[i] = value;
                    }

                    property = strArrays;
                    break;
                }

                num++;
            }
            
            property = property.SwappTask(line => line.TrimEnd('\r')).ToArray();
            
            // Append case, taken when no state line matched and the property count equals the
            // state count. For property ["p","q"] and value "v" the result is ["v","q","p"]. Union
            // drops a value that is already present, but the array is still reversed.
            if (property.Length == num) // add at the end of the array (Reverse(): because we had added in reversed order, too)
                file.PropertyTask = property.Union(new[] { value }).Reverse().ToArray();
            else
                file.PropertyTask = property;
        }

        /// <summary>
        /// Each file is opened read-only with FileShare.ReadWrite, so files held open for writing
        /// by another process can still be read.
        /// </summary>
        private static ImportedFileModel[] PopTask(IEnumerable<ImportedFileModel> task)
        {
            var bag = new ConcurrentBag<string>();
            var status = new ConcurrentBag<long>();
            var exception = new ConcurrentBag<string>();
            var attribute = new ConcurrentBag<long>();

            var f = task.ToLitSwappResult(c =>
            {
                using var stream = File.Open(c.ComparedPath,
                    FileMode.Open,  FileAccess.Read,FileShare.ReadWrite);

                c.StatusTask = bag.Dock(() => task.SwappTask(x => x.IdentifierTask).ResolveSamePath(c));

                stream.ExportTask(status.AddTask);

                c.ExporterTask = exception.RepopulateTask(c);
            });
            
            // Throws NullReferenceException when an identifier collected in bag has no model in
            // task.
            status.ResolveMimicLayerFixtureTask(bag.Select(x => task.FirstOrDefault(X => X.IdentifierTask == x) ?? throw new NullReferenceException()).WithGroupTask(x => x.SpecificationTask).SingleTask().Singleton(x => x.Key, out var group), x => x.StatusTask, group, attribute);
            status.ResolveMimicGenericBridgeTask(exception.Select(x => task.FirstOrDefault(X => X.IdentifierTask == x) ?? throw new NullReferenceException()).WithGroupTask(x => x.SpecificationTask).SingleTask().Singleton(x => x.Key, out var _));
            return f;
        }

        /// <summary>
        /// Uses the same Connection/Currency choice as InvokeTask, so the index it finds is where
        /// InvokeTask placed the value. Changing one rule without the other breaks that. Returns -1
        /// when the value is absent.
        /// </summary>
        internal static int OrderTask(ImportedFileModel init, Serializer map)
        {
            var value = init.RenameTask.Contains(Resolver.InitializerSpecificationResolver.ThisInstance.InterceptorAttribute.Attribute) ?
                map.Values.Connection :
                map.Values.Currency;
            return Array.IndexOf(init.PropertyTask, value);
        }
        #endregion

        private record InvocationTask(ImportedFileModel File, int Order);
    }
}
