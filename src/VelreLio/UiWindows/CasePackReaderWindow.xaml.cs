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

using RalneVex.Maps;
using RalneVex.Structs;
using GeneralShared;
using MahApps.Metro.Controls;
using VelreLio.Exporters;
using VelreLio.Factories;
using VelreLio.Models;
using VelreLio.Pools;
using VelreLio.Resolver;
using VelreLio.States;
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
            return null;
        }

        /// <summary>
        /// Handles the Loaded event of the CasePackReaderWindow control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void Window_Loaded(object sender, EventArgs e)
        {
        }

        private void HandleSkipTask(bool skipTask)
        {
        }

        /// <summary>
        /// Handles the Closing event of the CasePackReaderWindow control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.CancelEventArgs"/> instance containing the event data.</param>
        private async void Window_Closing(object sender, CancelEventArgs e)
        {
        }

        private bool ValidateInput()
        {
            return true;
        }

        private async void Start_Click(object sender, RoutedEventArgs e)
        {
        }

        private async Task ImportAsync()
        {
        }

        private static VelreLio.States.Exception CreateStateException(RoleAnnotationMapping mapping, string name, long id)
        {
            return null;
        }

        private CandidateDecoratorExporter CreateExporter(Initializer initializer, MessageSpecificationResolver resolver)
        {
            return null;
        }

        private void HandleException(System.Exception exception)
        {
        }

        private void ApplyMappingPool(DicMappingPool pool)
        {
        }

        private async Task<bool> ResolveCaseAsync()
        {
            return true;
        }

        private void StartTool_Click(object sender, RoutedEventArgs e)
        {
        }

        private void CloseTool_Click(object sender, RoutedEventArgs e)
        {
        }

        private void CancelImport(bool? skipClose)
        {
        }

        private bool IsMatchingCase(ComboBoxItem item)
        {
            return true;
        }
    }
}
