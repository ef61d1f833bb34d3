/*
 * On startup applies the DevExpress theme and hooks three global exception paths. Unobserved task
 * faults are marked observed. Dispatcher exceptions may shut the app down and are then reported
 * through Iterator.ShowError. AppDomain-level exceptions are appended to a log file under
 * AppSpecificGlobal.WRITE_PATH. _isShuttingDown lets the shutdown branch run at most once.
 */
using RalneVex;
using DevExpress.Xpf.Core;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Dapper;
using System;
using Microsoft.Data.Sqlite;
using System.Net.Http;
using VelreLio.States;
using Exception = System.Exception;
using Application = System.Windows.Application;

namespace VelreLio
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Set just before Shutdown; from then on every dispatcher exception takes the else branch
        /// and is marked handled.
        /// </summary>
        private bool _isShuttingDown;
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            DevExpress.Xpf.Core.ApplicationThemeHelper.ApplicationThemeName = "MetropolisLight";
            TaskScheduler.UnobservedTaskException += OnUnobservedTaskException;
            AppDomain.CurrentDomain.UnhandledException += OnDomainUnhandledException;
            Current.DispatcherUnhandledException += OnDispatcherUnhandledException;
        }

        private static void OnUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            // Marking it observed is the only step; nothing is logged or shown.
            e.SetObserved();
        }
        private void OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            HandleFatalDispatcherError(sender, e);
            // Runs after the decision below in both branches, so the error dialog appears even
            // when shutdown has started.
            Iterator.ShowError(e.Exception);
        }

        private void HandleFatalDispatcherError(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // Shuts down only when no shutdown is under way and the message contains the text
            // InterruptDatabase returns for this key; in that branch e.Handled stays false.
            if (!_isShuttingDown && e.Exception.Message.Contains(VelreLio.Factories.AccountIteratorFactory.InterruptDatabase(162969967 ^ -253437660 ^ -300206379)))
            {
                MessageBox.Show(VelreLio.Factories.AccountIteratorFactory.InterruptDatabase(unchecked(1017667439 * 1059303461 + 1695421048)));
                _isShuttingDown = true;
                this.Shutdown();
            }
            else
            {
                e.Handled = true;
            }
        }

        private static void OnDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // Got to write these errors to file when they occur. Can review when user contacts support
            // The data folder is otherwise made only once the main window opens its database, so a
            // crash before that needs it made here.
            Directory.CreateDirectory(AppSpecificGlobal.WRITE_PATH);
            // The writer opens in append mode, so entries from earlier crashes are kept and each
            // new one adds a line with the local time, message and stack trace.
            string filePath = Path.Combine(AppSpecificGlobal.WRITE_PATH, VelreLio.Factories.AccountIteratorFactory.InterruptDatabase((int)(6.71721205e+9 / -1843439044)));
            using StreamWriter _streamWriter = new(filePath, true);
            var ex = e.ExceptionObject as Exception;
            var error = $"[ {DateTime.Now} ]  {ex!.Message}  {ex.StackTrace}";
            _streamWriter.WriteLine(error);
        }
    }
}
