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

namespace VelreLio.UiWindows
{
    public partial class SubmitCaseWindow
    {
        private readonly FolderBrowserDialog m_FolderBrowserDialog;
        private readonly CaseModel m_Model;
        private readonly CancellationTokenSource m_CancellationTokenSource;
        private readonly DispatcherTimer m_DispatcherTimer;
		private readonly SimpleTwoStepProgress m_TwoStepProgress;

		private volatile bool m_StatusFlag;

        internal SubmitCaseWindow(CaseModel model)
        {
            this.InitializeComponent();

            // Cancelling the token on close lets a running submission stop when the window is
            // dismissed, and clearing the flag marks the pipeline as no longer running.
            this.Closing += this.Handle_StopPipelineBeforeExit;

            m_TwoStepProgress = new SimpleTwoStepProgress(this.ProgressUc);
            m_Model = model;
            m_CancellationTokenSource = new CancellationTokenSource();
            m_FolderBrowserDialog = new FolderBrowserDialog()
            {
                RootFolder = Environment.SpecialFolder.MyComputer,
                ShowNewFolderButton = true
            };
            // At Input priority the tick runs on the UI thread every 650 ms, so its handler can
            // touch controls directly.
            m_DispatcherTimer = new DispatcherTimer(DispatcherPriority.Input)
            {
                Interval = TimeSpan.FromMilliseconds(650)
            };
            m_DispatcherTimer.Tick += this.Handle_DispatcherTimerTick;
        }

		private async void Handle_StopPipelineBeforeExit(object sender, CancelEventArgs e)
		{
			m_CancellationTokenSource.Cancel();
			m_StatusFlag = false;
		}

		private async Task<bool> ConfirmPipelineCancellation()
		{
			var task = this.ShowConfirmMessage("Pipeline cancellation confirmation", "Are you sure you want to cancel the pipeline?");
			var res = await task;

			// True once the pipeline has stopped or cancellation was already requested; the user's
			// answer is then ignored.
			var canceled = m_StatusFlag == false ||
						   m_CancellationTokenSource.IsCancellationRequested;

			// True only while the pipeline is still live and the user answered No.
			return (canceled == false && res == MessageBoxResult.No);
        }

		private async void Handle_ButtonStartClick(object sender, RoutedEventArgs e)
		{
			try
			{
				// Resuming on the UI thread keeps the timer, progress and Close calls on the
				// dispatcher.
				await this.SubmitCaseFilesAsync().ConfigureAwait(true);
			}
			catch (Exception ex)
			{
				// Stop ticking and clear progress before the error dialog so it doesn't show stale
				// values.
				m_DispatcherTimer.Stop();
				m_TwoStepProgress.Reset();
				await this.ShowMessageAsync(String.Format($"{this.Title} Error"), ex.Message);
				this.Close();
			}
			finally
			{
				// Runs on every path, so the window always closes after a submission, successful
				// or not.
				this.Close();
			}
		}
	}
}
