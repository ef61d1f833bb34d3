using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using RalneVex.Composer;
using RalneVex.Maps;
using RalneVex.Structs;
using GeneralShared;
using MahApps.Metro.Controls;
using VelreLio.Exporters;
using VelreLio.Factories;
using VelreLio.Models;
using VelreLio.DbOperations;
using VelreLio.Pools;
using VelreLio.Resolver;
using VelreLio.Rules;
using VelreLio.States;
using VelreLio.UiComponents;
using TelmeVik.CasePackUtilities;

namespace VelreLio.UiWindows
{
    /// <summary>
    /// Contains the code behind the UI window for the CasePackReader control.
    /// </summary>
    /// <seealso cref="System.Windows.Window" />
    /// <seealso cref="System.Windows.Markup.IComponentConnector" />
    public partial class CasePackReaderWindow : MetroWindow
    {
        /// <summary>
        /// Volatile so a write on one thread is seen by reads on other threads without locking. It
        /// does not make a check-then-set sequence atomic.
        /// </summary>
        private volatile bool m_IsRunning;
        private readonly System.Windows.Forms.FolderBrowserDialog m_FolderBrowserDialog;
        private readonly Func<CasePackReader> m_ReaderCreator;
        private readonly ImportedFileModel m_PreSelectedRoot;
        private readonly CaseModel m_CurrentCaseModel;
        private readonly DispatcherTimer m_ProgressTimer;
        private readonly CancellationTokenSource m_CancellationTokenSource;
        private readonly SimpleTwoStepProgress m_Progress;
        private readonly Func<long, Task> m_RefreshCases;
        private Printer m_Printer;
        private bool m_HasBeenDisplayed;

        /// <summary>
        /// Runs once per type, before the first instance is created or CreateAsync is called, and
        /// makes these two calls in this order. If it throws, every later use of the type fails
        /// with TypeInitializationException.
        /// </summary>
        static CasePackReaderWindow()
        {
            AccountIteratorFactory.ClonePrototype();
            AccountIteratorFactory.SetDatabase();
        }

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CasePackReaderWindow"/> class.
        /// </summary>
        /// <param name="readerCreator">The reader creator.</param>
        /// <param name="allCases">All cases.</param>
        /// <param name="preSelectedRoot">The pre selected root.</param>
        /// <param name="currentCaseModel">The current case model.</param>
        /// <param name="refreshCases">The case refresh callback.</param>
        internal CasePackReaderWindow(
            Func<CasePackReader> readerCreator,
            IEnumerable<MessageSpecificationResolver> allCases,
            ImportedFileModel preSelectedRoot,
            CaseModel currentCaseModel,
            Func<long, Task> refreshCases)
        {
            // Must run before anything touches CboExistingCases or StartCloseCancelUc. Named XAML
            // elements are null until InitializeComponent connects them.
            InitializeComponent();

            // Each case becomes an item that shows its case name, with the resolver kept in Tag
            // for later lookup. An empty allCases gives an empty list. A null allCases makes
            // Select throw ArgumentNullException.
            var caseList = allCases.Select(x =>
            {
                return new ComboBoxItem
                {
                    Content = x.CaseName,
                    Tag = x,
                };
            });
            m_ReaderCreator = readerCreator;

            m_PreSelectedRoot = preSelectedRoot;


            // ToList runs the deferred Select once, so the combo box holds one fixed set of items.
            // A lazy source would build new ComboBoxItem instances on every enumeration, and a
            // selected item would then not match the ones in the list. Later changes to allCases
            // are not reflected.
            CboExistingCases.ItemsSource = caseList.ToList();
            m_RefreshCases = refreshCases;
            m_CurrentCaseModel = currentCaseModel;
            m_FolderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog { ShowNewFolderButton = true };
            m_CancellationTokenSource = new CancellationTokenSource();
            m_Progress = new SimpleTwoStepProgress(string.Empty, SimplePercent.Zero, SimplePercent.Zero, m_CancellationTokenSource.Token);
            m_ProgressTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(250) };
            m_ProgressTimer.Tick += (_, _) => ProgressUc.Update(m_Progress.Latest);
            StartCloseCancelUc.StartTool.Click += this.StartTool_Click;
            StartCloseCancelUc.CloseTool.Click += this.CloseTool_Click;
            // Passes true for skipClose. As an anonymous lambda, this handler cannot be detached
            // later.
            StartCloseCancelUc.Cancel.Click += (sender, args) => CancelImport(true);
        }

        #endregion

        /// <summary>
        /// Creates the window.
        /// </summary>
        /// <param name="casePackFile">The case pack file.</param>
        /// <param name="preSelectedRoot">The pre selected root.</param>
        /// <param name="currentCaseModel">The current case model.</param>
        /// <param name="parentWindow">The parent window.</param>
        /// <param name="refreshCases">The case refresh callback.</param>
        /// <returns>
        /// task for creation stuff
        /// </returns>
        internal static async Task<CasePackReaderWindow> CreateAsync(
            FileInfo casePackFile,
            ImportedFileModel preSelectedRoot,
            CaseModel currentCaseModel,
            MetroWindow parentWindow,
            Func<long, Task> refreshCases)
        {
            // The password is checked against the pack in the dialog, which offers another try
            // when it is wrong. Cancelling the dialog creates no window.
            Func<CasePackReader> readerCreator = null;
            var password = TextInputWindow.AskPassword(new UtilsAlgoState(), parentWindow, (text, window, token) =>
            {
                try
                {
                    readerCreator = Printer.OpenPack(casePackFile, text);
                    return new IssuerRule { IsValid = true };
                }
                catch (System.Exception exception)
                {
                    return new IssuerRule { IsValid = false, PopupMessage = exception.Message };
                }
            });
            if (password.IsValid == false)
            {
                return null;
            }

            var allCases = await Task.Run(() =>
            {
                using var db = CasePackCreator.ProgramDatabase.GetReader();
                return CaseListDbOps.ReadCases(db);
            });

            return new CasePackReaderWindow(readerCreator, allCases, preSelectedRoot, currentCaseModel, refreshCases)
            {
                Owner = parentWindow,
                Title = $"Import case pack {casePackFile.Name}",
            };
        }

        /// <summary>
        /// Handles the Loaded event of the CasePackReaderWindow control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void Window_Loaded(object sender, EventArgs e)
        {
            // Loaded comes again when the window is shown again; the choices are set only once.
            if (m_HasBeenDisplayed)
            {
                return;
            }

            m_HasBeenDisplayed = true;

            CasePackInternalInfo info;
            string notes;
            using (var reader = m_ReaderCreator())
            {
                info = reader.PackInfo;
                notes = reader.Notes;
            }

            // The case shown in the main window is offered first; without one the pack goes into a
            // new case named as the packed case.
            var current = CboExistingCases.Items.Cast<ComboBoxItem>().FirstOrDefault(IsMatchingCase);
            CboExistingCases.SelectedItem = current;
            TxtNewCaseName.Text = info?.CaseName;
            ToggleNewCase.Toggled += (_, _) => ToggleExistingCase.IsOn = !ToggleNewCase.IsOn;
            ToggleExistingCase.Toggled += (_, _) => ToggleNewCase.IsOn = !ToggleExistingCase.IsOn;
            ToggleNewCase.Toggled += (_, _) =>
            {
                NewCaseSection.IsEnabled = ToggleNewCase.IsOn;
                ExistingCaseSection.IsEnabled = ToggleExistingCase.IsOn;
            };
            ToggleNewCase.IsOn = current is null;
            ToggleExistingCase.IsOn = current is not null;
            NewCaseSection.IsEnabled = ToggleNewCase.IsOn;
            ExistingCaseSection.IsEnabled = ToggleExistingCase.IsOn;

            // Info and notes can be taken only when the pack carries them.
            ChkIncludeCaseInfo.IsChecked = ChkIncludeCaseInfo.IsEnabled = info is not null;
            ChkIncludeNotes.IsChecked = ChkIncludeNotes.IsEnabled = notes is not null;

            TxtDestinationDir.Text = m_PreSelectedRoot?.ComparedPath;
            BtnPickDestination.Click += (_, _) =>
            {
                if (m_FolderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    TxtDestinationDir.Text = m_FolderBrowserDialog.SelectedPath;
                }
            };

            SetIdle(true);
        }

        /// <summary>
        /// When idle, the choices and Start are open; otherwise an import runs and only its
        /// progress and Cancel are.
        /// </summary>
        private void SetIdle(bool idle)
        {
            PreStartGrid.IsEnabled = idle;
            OptionsGrid.IsEnabled = idle;
            StartCloseCancelUc.IsStartEnabled = idle;
            StartCloseCancelUc.IsCloseEnabled = idle;
            StartCloseCancelUc.IsCancelEnabled = idle == false;
        }

        /// <summary>
        /// Handles the Closing event of the CasePackReaderWindow control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.CancelEventArgs"/> instance containing the event data.</param>
        private async void Window_Closing(object sender, CancelEventArgs e)
        {
            if (m_IsRunning == false)
            {
                return;
            }

            // Yes stops the import and lets the window close; No keeps both going.
            var result = MessageBox.Show(this,
                $"{MessageContent.Exclamation}The case pack import is running, do you really want to stop it and close?",
                "Exit case pack import",
                MessageBoxButton.YesNo,
                MessageBoxImage.Question);
            if (result == MessageBoxResult.Yes)
            {
                CancelImport(true);
                return;
            }

            e.Cancel = true;
        }

        /// <summary>
        /// A new case needs a name, an existing one a choice, and the files a destination folder.
        /// </summary>
        private bool ValidateInput()
        {
            var valid = true;
            TxtNewCaseName.Background = TxtDestinationDir.Background = System.Windows.Media.Brushes.White;
            if (ToggleNewCase.IsOn && string.IsNullOrWhiteSpace(TxtNewCaseName.Text))
            {
                TxtNewCaseName.Background = System.Windows.Media.Brushes.Pink;
                valid = false;
            }

            if (ToggleExistingCase.IsOn && CboExistingCases.SelectedItem is null)
            {
                CboExistingCases.Focus();
                valid = false;
            }

            if (string.IsNullOrWhiteSpace(TxtDestinationDir.Text))
            {
                TxtDestinationDir.Background = System.Windows.Media.Brushes.Pink;
                valid = false;
            }

            return valid;
        }

        private async void Start_Click(object sender, RoutedEventArgs e)
        {
            if (m_IsRunning || ValidateInput() == false || await ResolveCaseAsync() == false)
            {
                return;
            }

            await ImportAsync();
        }

        private async Task ImportAsync()
        {
            m_IsRunning = true;
            SetIdle(false);
            m_ProgressTimer.Start();

            var exporter = CreateExporter(ToggleNewCase.IsOn ? new Initializer(TxtNewCaseName.Text.Trim()) : null,
                ToggleNewCase.IsOn ? null : (MessageSpecificationResolver)((ComboBoxItem)CboExistingCases.SelectedItem).Tag);
            var destination = TxtDestinationDir.Text;
            var includeCaseInfo = ChkIncludeCaseInfo.IsChecked == true;
            var includeNotes = ChkIncludeNotes.IsChecked == true;
            m_Printer = new Printer(CasePackCreator.ProgramDatabase, ProccesorMappingPool.Instance.GlobalSequences, CasePackCreator.CaseDatabase);
            try
            {
                var caseId = await Task.Run(() =>
                {
                    using var reader = m_ReaderCreator();
                    return m_Printer.Import(reader, exporter, destination, includeCaseInfo, includeNotes, m_Progress);
                });
                ApplyMappingPool(new DicMappingPool(caseId, exporter.NewCaseInfo is not null, 0, 0, includeNotes));
            }
            catch (System.Exception exception)
            {
                HandleException(exception);
            }
            finally
            {
                m_IsRunning = false;
                m_ProgressTimer.Stop();
                ProgressUc.Update(m_Progress.Latest);
            }
        }

        /// <summary>
        /// Each file goes into a folder named by its id in the pack, so files of the same name
        /// stay apart.
        /// </summary>
        private static VelreLio.States.Exception CreateStateException(RoleAnnotationMapping mapping, string name, long id)
        {
            return new VelreLio.States.Exception(Path.Combine(id.ToString(), name));
        }

        /// <summary>
        /// A new case goes by its name alone; an existing one brings its composition and its id.
        /// </summary>
        private CandidateDecoratorExporter CreateExporter(Initializer initializer, MessageSpecificationResolver resolver)
        {
            return new CandidateDecoratorExporter(initializer,
                resolver is null ? null : (new WatcherAttrComp(resolver.Id, resolver.Uuid), resolver.Id),
                CreateStateException);
        }

        /// <summary>
        /// A cancelled import leaves only Close; any other error is shown and the choices open
        /// again.
        /// </summary>
        private void HandleException(System.Exception exception)
        {
            SetIdle(true);
            if (exception is OperationCanceledException)
            {
                StartCloseCancelUc.IsStartEnabled = false;
                m_Progress.UpdateMessage("Case pack import cancelled");
                return;
            }

            m_Progress.UpdateMessage(exception.Message);
            MessageBox.Show(this, exception.Message, "Case pack import error", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// The import is done: only Close stays, and the case list shows the case the pack went
        /// into.
        /// </summary>
        private void ApplyMappingPool(DicMappingPool pool)
        {
            SetIdle(true);
            StartCloseCancelUc.IsStartEnabled = false;
            _ = m_RefreshCases?.Invoke(pool.CaseId);
        }

        /// <summary>
        /// An existing case must be confirmed before the pack's files go into it.
        /// </summary>
        private async Task<bool> ResolveCaseAsync()
        {
            if (ToggleNewCase.IsOn)
            {
                return true;
            }

            var result = MessageBox.Show(this,
                $"Import the case pack into the existing case '{((ComboBoxItem)CboExistingCases.SelectedItem).Content}'?",
                "Import into existing case",
                MessageBoxButton.YesNo,
                MessageBoxImage.Question);
            return result == MessageBoxResult.Yes;
        }

        private void StartTool_Click(object sender, RoutedEventArgs e)
        {
            Start_Click(sender, e);
        }

        private void CloseTool_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Stops a running import; the window closes too unless skipClose is true.
        /// </summary>
        private void CancelImport(bool? skipClose)
        {
            if (m_IsRunning)
            {
                m_CancellationTokenSource.Cancel();
                m_Progress.UpdateMessage("Cancelling the case pack import...");
            }

            if (skipClose != true)
            {
                Close();
            }
        }

        private bool IsMatchingCase(ComboBoxItem item)
        {
            return item.Tag is MessageSpecificationResolver resolver && resolver.Id == m_CurrentCaseModel?.CaseId;
        }
    }
}
