using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RalneVex.Composer;
using RalneVex.Structs;
using RalneVex.Tasks;
using TelmeVik;
using VelreLio.DbOperations;
using VelreLio.Factories;
using VelreLio.Models;
using VelreLio.Pools;
using VelreLio.Resolver;
using VelreLio.Rules;
using VelreLio.UiComponents;
using VelreLio.UiControls;
using VelreLio.UiWindows;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;

namespace VelreLio
{
    /// <summary>
    /// The main window: the case list, the case file browser of the selected case, the file viewer
    /// and the log composer. The program's databases are under AppSpecificGlobal.WRITE_PATH.
    /// </summary>
    public partial class AppMain : Account
    {
        private readonly ProxyIterator m_ProxyIterator = new();
        private readonly CaseFileBrowserControl m_Browser;
        private readonly OpenFileDialog m_CasePackDialog = new() { Filter = "Case pack (*.cpak)|*.cpak" };
        private IReadOnlyList<MessageSpecificationResolver> m_Cases = Array.Empty<MessageSpecificationResolver>();
        private CaseModel m_CurrentCase;

        /// <summary>
        /// The customer configuration: its storage folder is what the mapping sync imports from,
        /// its tag templates make the case's tags form, and it is the customer of the case packs made.
        /// </summary>
        private readonly DcCustomerBasicInfo m_CustomerInfo = CaseListDbOps.ReadCustomerInfo(AppRuntimeModeInfo.Standalone);

        static AppMain()
        {
            AccountIteratorFactory.ClonePrototype();
            AccountIteratorFactory.SetDatabase();
        }

        public AppMain()
        {
            InitializeComponent();

            // The data folder's database gets its schema before the pools open it.
            CaseListDbOps.Open(CaseListDbOps.DataDirectory);
            m_ProxyIterator.SetCustomerPool(new CustomerMappingPool(() => this, model => m_CurrentCase = model, SetCaseAsync, null, () => m_ProxyIterator.CaseFiles()) { MachineFolderPath = m_CustomerInfo.Cfg.StorageDirUnescaped }, Dispatcher);
            m_ProxyIterator.SetAccount(this);
            m_ProxyIterator.ExtensionToFileType = m_CustomerInfo.Cfg.ExtensionToFileType;
            m_Browser = new CaseFileBrowserControl(m_ProxyIterator);
            BrowserHost.Content = m_Browser;
            Loaded += async (_, _) => await RefreshAllCasesAsync(null);
            WatcherComposer.ImportButton.Click += async (_, _) =>
            {
                await m_ProxyIterator.ImportSelected(() => WatcherComposer.ImportsListView.SelectedItems.Cast<ImportedFileModel>());
                // Without an open case the import only logs its failure.
                if (m_CurrentCase != null)
                    WatcherComposer.RemoveImported(m_ProxyIterator.CaseFiles());
            };
        }

        /// <summary>
        /// Opens the case in the browser and shows its files.
        /// </summary>
        private async Task SetCaseAsync(CaseModel model)
        {
            m_CurrentCase = model;
            await m_ProxyIterator.OpenCase(model);
            m_Browser.TreeControl.Fill(m_ProxyIterator.CaseFiles());
        }

        private async void LstCases_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (LstCases.SelectedItem is not ListBoxItem { Tag: MessageSpecificationResolver resolver })
                return;
            try
            {
                CaseModel model;
                using (var db = CaseListDbOps.Open(CaseListDbOps.DataDirectory).GetReader())
                using (var caseDb = CaseListDbOps.Open(resolver.Id.ToString()).GetReader())
                    model = CaseListDbOps.ReadCaseModel(db, resolver, caseDb);
                await SetCaseAsync(model);
                TagsHost.Content = new TagsFormControl(new CollectionManagerTask(m_CustomerInfo.Cfg.Tags, resolver));
            }
            catch (Exception ex)
            {
                await this.ShowMessageAsync("Opening the case", ex.Message);
            }
        }

        #region Account

        public Task PlayFileAsync(ImportedFileModel file)
        {
            var viewer = new ImageViewerControl();
            viewer.SetImage(new Uri(file.ComparedPath));
            ViewerHost.Content = viewer;
            return Task.CompletedTask;
        }

        public Task PlayFileExternally(ImportedFileModel file)
        {
            var viewModel = new ExternalLauncherViewModel();
            viewModel.SetFile(new BaseIterator(Path.GetDirectoryName(file.ComparedPath), Path.GetFileName(file.ComparedPath)));
            ViewerHost.Content = new ExternalLauncherControl(viewModel);
            return Task.CompletedTask;
        }

        public void SubmitCase(CaseModel item) => new SubmitCaseWindow(item, m_ProxyIterator.FileMapping()) { Owner = this }.ShowDialog();

        public void ShareCase(CaseModel model) => new CasePackCreatorWindow(model, m_CustomerInfo) { Owner = this }.ShowDialog();

        /// <summary>
        /// Lists the cases again and selects the case with the id given, if any.
        /// </summary>
        public Task RefreshAllCasesAsync(long? caseId)
        {
            using (var db = CaseListDbOps.Open(CaseListDbOps.DataDirectory).GetReader())
                m_Cases = CaseListDbOps.ReadCases(db);
            LstCases.ItemsSource = m_Cases.Select(x => new ListBoxItem { Content = x.CaseName, Tag = x }).ToList();
            LstCases.SelectedItem = LstCases.Items.Cast<ListBoxItem>().FirstOrDefault(x => ((MessageSpecificationResolver)x.Tag).Id == caseId);
            return Task.CompletedTask;
        }

        #endregion

        private async void NewCase_Click(object sender, RoutedEventArgs e)
        {
            long caseId = 0;
            if (TextInputWindow.AskText(new States.UtilsAlgoState { ActionName = "Create" }, this,
                    (text, _, _) => IssuerRule.Attempt(x => caseId = CaseListDbOps.CreateCase(CasePackCreator.ProgramDatabase, ProccesorMappingPool.Instance.GlobalSequences, x), text, "Create")).IsValid)
                await RefreshAllCasesAsync(caseId);
        }

        private async void ImportCasePack_Click(object sender, RoutedEventArgs e)
        {
            if (m_CasePackDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                return;
            // Only a folder (an entry without a size) is offered as the destination.
            var window = await CasePackReaderWindow.CreateAsync(new FileInfo(m_CasePackDialog.FileName), m_Browser.TreeControl.SelectedFile is { FileSize: null } folder ? folder : null, m_CurrentCase, this, id => RefreshAllCasesAsync(id));
            window?.ShowDialog();
        }

        private void ShareCase_Click(object sender, RoutedEventArgs e)
        {
            if (m_CurrentCase != null)
                ShareCase(m_CurrentCase);
        }

        #region UiCommands

        private async void RenameFile_Executed(object sender, ExecutedRoutedEventArgs e) => await m_ProxyIterator.RenameFile();

        private void ExpandAll_Executed(object sender, ExecutedRoutedEventArgs e) => m_Browser.TreeControl.ExpandAll(true);

        private void CollapseAll_Executed(object sender, ExecutedRoutedEventArgs e) => m_Browser.TreeControl.ExpandAll(false);

        private async void CreateFolder_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            await m_ProxyIterator.CreateFolder(_ => m_Browser.TreeControl.Fill(m_ProxyIterator.CaseFiles()));
            WatcherComposer.RemoveImported(m_ProxyIterator.CaseFiles());
        }

        /// <summary>
        /// The checked files, else the selected one.
        /// </summary>
        private IReadOnlyList<ImportedFileModel> CommandFiles() => m_Browser.TreeControl.CheckedFiles is { Count: > 0 } files ? files : new[] { m_Browser.TreeControl.SelectedFile }.OfType<ImportedFileModel>().ToList();

        private WatcherAttrComp CurrentCaseComp() => new(m_CurrentCase.CaseId, m_Cases.First(x => x.Id == m_CurrentCase.CaseId).Uuid);

        private async void DeleteFile_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var files = CommandFiles();
            if (files.Count == 0 || await this.ShowConfirmMessage("Delete", $"Delete {files.Count} file(s) from the case?") != MessageBoxResult.Yes)
                return;
            CaseListDbOps.DeleteFiles(CurrentCaseComp(), files);
            m_Browser.TreeControl.Fill(m_ProxyIterator.CaseFiles());
        }

        private async void AddNotes_Executed(object sender, ExecutedRoutedEventArgs e) => await m_ProxyIterator.AddNotes();

        private void ChangePriority_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var files = CommandFiles();
            var comp = CurrentCaseComp();
            if (TextInputWindow.AskText(new States.UtilsAlgoState { ActionName = "Change" }, this, (text, _, _) => IssuerRule.Attempt(x => CaseListDbOps.ChangePriority(comp, files, x), text, "Change")).IsValid)
                m_Browser.TreeControl.Fill(m_ProxyIterator.CaseFiles());
        }

        private async void ViewFileInternally_Executed(object sender, ExecutedRoutedEventArgs e) => await PlayFileAsync(m_Browser.TreeControl.SelectedFile);

        private async void ViewFileExternally_Executed(object sender, ExecutedRoutedEventArgs e) => await PlayFileExternally(m_Browser.TreeControl.SelectedFile);

        #endregion
    }
}
