/*
 * Gathers options for a case pack, checks the destination file, and builds the pack on a worker
 * thread while the window polls for the end of the run. CollectDecorator validates the input, then
 * starts a ThreadRule whose body calls CreatePackAsync back on the UI thread and reports through
 * OnThreadEnded into the shared m_Progress. A one-second DispatcherTimer started by ShowRunning
 * watches the thread. Once the thread stops, it reads m_Progress and either keeps the window open
 * on success or shows the error and closes. RegisterDecorator confirms a close differently before
 * a run, during one, and not at all after a reported end.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Net.Mail;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Threading;
using GeneralShared;
using VelreLio;
using VelreLio.Factories;
using VelreLio.Models;
using VelreLio.Rules;
using TelmeVik;
using TelmeVik.CasePackUtilities;
using MessageBox = System.Windows.MessageBox;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;
using SaveFileDialog = System.Windows.Forms.SaveFileDialog;
using VelreLio.UiComponents;

namespace VelreLio.UiWindows
{
    public partial class CasePackCreatorWindow
    {
        private readonly SaveFileDialog m_SaveFileDialog = new();
        private readonly CaseModel m_Case;
        private readonly DcCustomerBasicInfo m_Customer;
        /// <summary>
        /// Started by ShowRunning; polls the worker until it is no longer active. RegisterDecorator
        /// stops it and may restore it.
        /// </summary>
        private readonly DispatcherTimer m_Timer;
        private readonly CancellationTokenSource m_Canceler = new();
        /// <summary>
        /// Result of the run, written by OnThreadEnded and read by Timer_Tick and
        /// RegisterDecorator; SomethingToSay marks that an end has been reported.
        /// </summary>
        private readonly SimpleTwoStepProgress m_Progress = new();

        /// <summary>
        /// Null until the first run starts; replaced each time CollectDecorator starts a run.
        /// </summary>
        private ThreadRule m_Thread;
        private bool facadeIterator;

        /// <summary>
        /// Runs once per process, before the first window is created.
        /// </summary>
        static CasePackCreatorWindow()
        {
            AccountIteratorFactory.ClonePrototype();
            AccountIteratorFactory.SetDatabase();
        }

        /// <summary>
        /// customer is the customer configuration's: the pack's customer.
        /// </summary>
        internal CasePackCreatorWindow(CaseModel model, DcCustomerBasicInfo customer)
        {
            m_Case = model;
            m_Customer = customer;

            InitializeComponent();

            m_Timer = new DispatcherTimer {Interval = TimeSpan.FromSeconds(1)};
            m_Timer.Tick += Timer_Tick;

            Title = $"Created case pack {model.CaseId} of {customer.ShareName ?? customer.AbbreviatedName}";
            ProgressGroupBox.Header = $"Status of case pack '{model.CaseId}'";
            CboPackType.ItemsSource = new [] {"Package", "Container", "Database"};
            // Index 1 preselects "Container".
            CboPackType.SelectedIndex = 1;

            // Embedded packs can only be included when the case has some; with none, the box is
            // unchecked and locked.
            ChkIncludeCasePaks.IsChecked = m_Case.EmbeddedCasePakCount > 0;
            ChkIncludeCasePaks.IsEnabled = m_Case.EmbeddedCasePakCount > 0;

            BtnPickDestination.Click += (_, _) =>
            {
                // The dialog is a field, so the same instance is shown on every pick.
                if (m_SaveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    TxtDestinationFile.Text = m_SaveFileDialog.FileName;
                }
            };
            // Close closes (RegisterDecorator asks while a run goes on); Cancel stops the run.
            StartCloseCancelUc.Init(null, Close, async () =>
            {
                EndRun(false);
                return true;
            }, false);
            StartCloseCancelUc.IsCloseEnabled = true;
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // Keeps polling while the worker runs; an inactive or missing thread ends polling.
            if (m_Thread?.IsActive == true)
            {
                return;
            }
            
            m_Timer.Stop();

            StartCloseCancelUc.IsStartEnabled = true;
            StartCloseCancelUc.IsCloseEnabled = true;
            StartCloseCancelUc.IsCancelEnabled = false;
            ProgressUc.AllowUpdates = false;

            // SomethingToSay is set only in OnThreadEnded, so false here means the thread ended
            // without reporting. Because PreStartGrid is collapsed, closing still shows the
            // running prompt.
            if (m_Progress.SomethingToSay)
            {
                // Success leaves the window open with Start enabled again; EndRun(true) only
                // cancels m_Canceler.
                if (m_Progress.Fine)
                {
                    EndRun(true);
                    return;
                }

                // PreStartGrid is collapsed during a run, so this calls Stop on the thread and
                // disables Cancel before the error is shown.
                EndRun(false);

                MessageBox.Show(this,
                    m_Progress.BadMessage,
                    "Packaging errors",
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);

                // SomethingToSay is true here, so RegisterDecorator lets this close through
                // without a prompt.
                Close();
            }
            else
            {
                Close();
            }
        }

        private void EndRun(bool finished)
        {
            if (finished)
            {
                m_Canceler.Cancel();
                return;
            }

            // Before a run has started there is nothing to stop, so Cancel is ignored.
            if (PreStartGrid.IsVisible)
            {
                return;
            }

            // The run stops through its token; Start and Close open again once it has ended.
            m_Thread?.Stop();

            StartCloseCancelUc.IsCancelEnabled = false;
        }
        private void RegisterDecorator(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // A close that is not confirmed polls on as before, so the run's end is still shown.
            var polling = m_Timer.IsEnabled;
            m_Timer.Stop();

            // After a reported end, closing needs no confirmation.
            if (m_Progress.SomethingToSay)
            {
                return;
            }

            if (PreStartGrid.IsVisible)
            {
                var result = MessageBox.Show(this,
                    "Do you really want to close case pack creator?",
                    "Exit case pack creator",
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Question);

                // The timer is only started after PreStartGrid is collapsed, so there is no
                // polling to restore when this close is refused.
                if (result == MessageBoxResult.Yes)
                {
                    return;
                }

                e.Cancel = true;
                return;
            }

            var caption = "Exit case pack creator";
            var message = "Do you really want to close case pack creator?";

            // SomethingToSay is already false at this point, so only Fine decides whether the
            // running wording is used.
            if (m_Progress.Fine == false && m_Progress.SomethingToSay == false)
            {
                caption = "Exit case pack";
                message = $"{MessageContent.Exclamation}Case pack tool is running, do you really want to close?";
            }

            var result2 = MessageBox.Show(this,
                message,
                caption,
                MessageBoxButton.YesNo,
                MessageBoxImage.Question);

            // A refused close restarts polling only if it was running before, so the end of the
            // run is still picked up.
            if (result2 == MessageBoxResult.No)
            {
                e.Cancel = true;
                m_Timer.IsEnabled = polling;
            }
        }

        private bool ValidateDestination()
        {
            // Perform validation of destination file...
            try
            {
                var path = TxtDestinationFile.Text;
                // Only an empty text is rejected here; other bad paths fail in the steps below and
                // land in the catch.
                if (path?.Length == 0)
                {
                    TxtDestinationFile.Background = System.Windows.Media.Brushes.Pink;
                    TxtDestinationFile.Focus();
                    return false;
                }

                // Lowercased the same way as the path CreatePackAsync later passes to the creator.
                // For example, "C:\Out\Pack.cpk" becomes "c:\out\pack.cpk".
                path = path?.ToLower();
                // Any exception from this constructor lands in the catch; the instance is not used
                // further.
                ProjectFileNames fileNames = new(path);

                var logDir = Path.GetDirectoryName(path);
                if (Directory.Exists(logDir) == false)
                {
                    // A path with no directory part, such as a bare drive root, makes
                    // GetDirectoryName return null. That throws here and is reported as invalid.
                    Directory.CreateDirectory(logDir ?? throw new InvalidOperationException());
                }

                // Creating the empty file fails into the catch when the location cannot be
                // written; an existing file is left untouched.
                if (File.Exists(path) == false)
                {
                    using var _ = File.Create(path);
                }
            }
            catch
            {
                // Any failure, from the name check to file creation, marks the box pink and moves
                // focus to it.
                TxtDestinationFile.Background = System.Windows.Media.Brushes.Pink;
                TxtDestinationFile.Focus();
                return false;
            }

            TxtDestinationFile.Background = System.Windows.Media.Brushes.White;
            return true;
        }
        private async void CollectDecorator(object sender, RoutedEventArgs e)
        {
            if (ValidateDestination() == false)
            {
                return;
            }

            // Not all customer's will require a password...
            var include = ChkIncludeCasePaks.IsChecked == true && m_Case.EmbeddedCasePakCount > 0;

            // A blank or whitespace-only password triggers the warning only when the password box
            // is shown; answering No aborts before any thread starts.
            if (include && PbPackPassword.Password.Trim().Length == 0 && PbPackPassword.Visibility == Visibility.Visible)
            {
                var response = MessageBox.Show(this,
                    $"{MessageContent.Exclamation}You've selected an include for embedded packs but no password. Do you really want to include these packs?",
                    "Include embedded packs",
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Warning);

                if (response == MessageBoxResult.No)
                {
                    return;
                }
            }

            m_Thread = new ThreadRule("CollectThread", async id =>
            {
                // CreatePackAsync runs on the UI thread because it reads the check boxes, and the
                // task it returns is awaited on the worker thread. A false result is turned into
                // an exception so OnThreadEnded records a failure with that message.
                if (await Dispatcher.Invoke<Task<bool>>(() => CreatePackAsync(id)))
                {
                    MessageBox.Show("Case pack has been created.");
                }
                else
                {
                    throw new InvalidOperationException("Case pack could not be created.");
                }
            });

            // Subscribed before Start, so the callback is in place however quickly the run ends.
            m_Thread.CallBack += OnThreadEnded;
            m_Thread.Start();

            // EndRun and RegisterDecorator test this collapsed grid to tell a started run from one
            // not yet begun.
            PreStartGrid.Visibility = Visibility.Collapsed;

            await ShowRunning();
        }

        private async Task ShowRunning()
        {
            StartCloseCancelUc.IsCancelEnabled = true;
            StartCloseCancelUc.DisableStart();
            StartCloseCancelUc.IsCloseEnabled = false;

            // The timer starts 100 ms later, so the first check comes about 1.1 seconds after the
            // run begins.
            await Task.Delay(100);

            m_Timer.Start();
        }
        private void OnThreadEnded(Exception error)
        {
            // Saved is set on every end, success or failure; only Fine and BadMessage differ. A
            // false result from CreatePackAsync arrives here with the message "Case pack could not
            // be created."
            m_Progress.SomethingToSay = true;
            m_Progress.Saved = true;

            if (error == null)
            {
                m_Progress.Fine = true;
            }
            else
            {
                m_Progress.Fine = false;
                m_Progress.BadMessage = error.Message;
            }
        }
        private async Task<bool> CreatePackAsync(CancellationToken cancel)
        {
            // Reads the destination and password from the controls, which is why the thread body
            // dispatches this call to the UI thread.
            CasePackCreator creator = new(TxtDestinationFile.Text.ToLower(), PbPackPassword.Password);
            creator.SubscribeToProgress(ProgressUc.OnProgress);

            // Data type and compression are fixed. The four check boxes map, in order, to case
            // info, notes, embedded packs and case id.
            var result = await creator.Start(m_Case.CaseId,
                m_Customer,
                PacketDataTypes.CaseNotes,
                PacketCompressions.Regular,
                ChkIncludeCaseInfo.IsChecked == true,
                ChkIncludeNotes.IsChecked == true,
                ChkIncludeCasePaks.IsChecked == true,
                ChkIncludeCaseId.IsChecked == true,
                cancel);

            return result;
        }
    }
}
