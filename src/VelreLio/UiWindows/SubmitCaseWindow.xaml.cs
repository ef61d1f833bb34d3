/*
 * Copies a case's files to a user-chosen folder while showing progress, then records a SubmitCase
 * action in the database. The constructor takes the file list and wires the folder picker, the
 * Start button and a confirm-first cancel callback, leaving Close enabled. Start runs
 * SubmitCaseFilesAsync, which copies on a thread-pool thread while a timer polls the shared
 * SimpleTwoStepProgress, and the window closes when that ends. Closing the window cancels the
 * token that the copy was given.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Threading;

using MessageBox=System.Windows.MessageBox;
using MenuItem=System.Windows.Controls.MenuItem;
using TextBox = System.Windows.Controls.TextBox;
using System.ComponentModel;
using GeneralShared;
using VelreLio.Factories;
using VelreLio.Models;
using System.Collections.Generic;
using GeneralDatabaseShared;
using MahApps.Metro.Controls.Dialogs;
using RalneVex.Authentication;
using VelreLio.DbOperations;
using VelreLio.Pools;

namespace VelreLio.UiWindows
{
    public partial class SubmitCaseWindow
    {
        private readonly FolderBrowserDialog m_FolderBrowserDialog;
        private readonly CaseModel m_Model;
        /// <summary>
        /// Taken from files.BaseFiles() in the constructor and passed as is to
        /// SubmitCaseFiles.CopyAll.
        /// </summary>
        private readonly IReadOnlyList<ImportedFileModel> m_Files;
        /// <summary>
        /// One source serves the whole window: the cancel callback and the Closing handler both
        /// cancel it, and its token goes to CopyAll.
        /// </summary>
        private readonly CancellationTokenSource m_CancellationTokenSource;
        private readonly DispatcherTimer m_DispatcherTimer;
		/// <summary>
		/// The background copy reports into this object, and the timer tick reads it on the UI
		/// thread.
		/// </summary>
		private readonly SimpleTwoStepProgress m_TwoStepProgress;

		/// <summary>
		/// Set by SubmitCaseFilesAsync around the copy and read by ConfirmPipelineCancellation
		/// after its dialog returns.
		/// </summary>
		private volatile bool m_IsRunning;

        /// <summary>
        /// files are the case's files as the case file browser holds them.
        /// </summary>
        internal SubmitCaseWindow(CaseModel model, BridgePropertyAuth files)
        {
            this.InitializeComponent();

            this.Closing += this.Handle_StopPipelineBeforeExit;

            m_TwoStepProgress = new SimpleTwoStepProgress(this.ProgressUc);
            m_Model = model;
            m_Files = files.BaseFiles().GetList();
            m_CancellationTokenSource = new CancellationTokenSource();
            m_FolderBrowserDialog = new FolderBrowserDialog()
            {
                RootFolder = Environment.SpecialFolder.MyComputer,
                ShowNewFolderButton = true
            };
            // Progress is polled, not pushed, so the display can lag the copy by up to one 650 ms
            // interval.
            m_DispatcherTimer = new DispatcherTimer(DispatcherPriority.Input)
            {
                Interval = TimeSpan.FromMilliseconds(650)
            };
            m_DispatcherTimer.Tick += this.Handle_DispatcherTimerTick;

            BtnPickDestination.Click += this.Handle_ButtonPickDestinationClick;
            StartCloseCancelUc.StartClick += this.Handle_ButtonStartClick;
            // Cancel stops the copy only once the user confirms it.
            StartCloseCancelUc.Init(null, this.Close, async () =>
            {
                // ConfirmPipelineCancellation returns true only when the user answered No while a
                // copy is still running. In that case the callback returns false without
                // cancelling; otherwise the token is cancelled and it returns true.
                if (await ConfirmPipelineCancellation())
                    return false;
                m_CancellationTokenSource.Cancel();
                return true;
            }, false);
            StartCloseCancelUc.IsCloseEnabled = true;
        }

        private void Handle_ButtonPickDestinationClick(object sender, RoutedEventArgs e)
        {
            if (m_FolderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                TxtDestinationFolder.Text = m_FolderBrowserDialog.SelectedPath;
        }

        /// <summary>
        /// Shows the latest progress, if it changed since the last tick.
        /// </summary>
        private void Handle_DispatcherTimerTick(object sender, EventArgs e)
        {
            if (m_TwoStepProgress.LatestIfUnhandled() is SimpleTwoStepProgressSnapshot snapshot)
                ProgressUc.Update(snapshot);
        }

        /// <summary>
        /// Asks for the destination when none is chosen yet, copies the case's files there off the
        /// UI thread and records the SubmitCase action.
        /// </summary>
        private async Task SubmitCaseFilesAsync()
        {
            // If the folder dialog is closed without OK, the text stays empty and the method
            // returns before anything starts. Handle_ButtonStartClick then still closes the
            // window.
            if (TxtDestinationFolder.Text.Length == 0)
                this.Handle_ButtonPickDestinationClick(this, null);
            var destination = TxtDestinationFolder.Text;
            if (destination.Length == 0)
                return;

            // For the length of the copy, Start is disabled and Close gives way to Cancel.
            m_IsRunning = true;
            StartCloseCancelUc.DisableStart();
            StartCloseCancelUc.IsCloseEnabled = false;
            StartCloseCancelUc.IsCancelEnabled = true;
            m_DispatcherTimer.Start();

            // The copy runs on the thread pool so the UI stays responsive. The await resumes on
            // the UI thread, where the action is recorded in a write transaction with the next id
            // from the Actions sequence.
            await Task.Run(() => SubmitCaseFiles.CopyAll(m_Files, destination, m_TwoStepProgress, m_CancellationTokenSource.Token));
            var pool = ProccesorMappingPool.Instance;
            pool.DoInWriteTran(DbWriteTranOps.None, tran => SubmitCaseFiles.Record(tran, pool.NextId(DbGlobalSequenceTable.Actions), m_Model));

            m_IsRunning = false;
            m_DispatcherTimer.Stop();
            // One manual tick after stopping the timer shows progress reported after the last
            // scheduled tick.
            this.Handle_DispatcherTimerTick(this, EventArgs.Empty);
        }

		/// <summary>
		/// Closing does not wait for the copy. It only cancels the token, which CopyAll observes.
		/// </summary>
		private async void Handle_StopPipelineBeforeExit(object sender, CancelEventArgs e)
		{
			m_CancellationTokenSource.Cancel();
			m_IsRunning = false;
		}

		/// <summary>
		/// Running is checked after the dialog, so if the copy ended while the question was open,
		/// cancellation proceeds whatever the answer. Example: while running, the user answers Yes,
		/// the method returns false and the callback cancels the token.
		/// </summary>
		private async Task<bool> ConfirmPipelineCancellation()
		{
			var task = this.ShowConfirmMessage("Pipeline cancellation confirmation", "Are you sure you want to cancel the pipeline?");
			var answer = await task;

			var canceled = m_IsRunning == false ||
						   m_CancellationTokenSource.IsCancellationRequested;

			return (canceled == false && answer == MessageBoxResult.No);
        }

		/// <summary>
		/// The window closes once the submission ends, whether it completed, returned early or
		/// threw. On an error, the timer stops, progress resets and the message is shown first.
		/// </summary>
		private async void Handle_ButtonStartClick(object sender, RoutedEventArgs e)
		{
			try
			{
				await this.SubmitCaseFilesAsync().ConfigureAwait(true);
			}
			catch (Exception ex)
			{
				m_DispatcherTimer.Stop();
				m_TwoStepProgress.Reset();
				await this.ShowMessageAsync(String.Format($"{this.Title} Error"), ex.Message);
				this.Close();
			}
			finally
			{
				this.Close();
			}
		}
	}
}
