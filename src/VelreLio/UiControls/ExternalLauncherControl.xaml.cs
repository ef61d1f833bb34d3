/*
 * A panel that shows one file and opens it with the shell. The control gives its view model to
 * data binding and moves keyboard focus to the launch button once after loading. The view model
 * keeps a path and a file name, taken from a BaseIterator's FilePath by SetFile, and raises change
 * notices for binding. PlayFile starts the path through the shell and reports failure by return
 * value, writing a trace line through the LogDiagnostic extension.
 */
using RalneVex.Structs;
using VelreLio.Factories;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;


namespace VelreLio.UiControls
{
    public partial class ExternalLauncherControl : UserControl
    {
        private readonly ExternalLauncherViewModel _viewModel;
        /// <summary>
        /// Set on the first Loaded run so that later Loaded events, which WPF raises again when the
        /// control re-enters the visual tree, skip the focus steps.
        /// </summary>
        private bool _focused = false;

        internal ExternalLauncherControl(ExternalLauncherViewModel viewModel)
        {
            InitializeComponent();
            Loaded += OnLoaded;
            DataContext = _viewModel = viewModel;
        }

        private async void OnLoaded(object sender, RoutedEventArgs e)
        {
            await Task.Delay(500);

            if (_focused)
                return;

            _focused = true;

            // Focus is set, then set again half a second later, so the button still ends up
            // focused if the first attempt has no effect.
            await Task.Delay(100);
            BtnLaunch.Focus();
            await Task.Delay(500);
            BtnLaunch.Focus();
        }
    }

    public class ExternalLauncherViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing delegate for the explicit event accessors; the setters invoke it directly.
        /// </summary>
        private PropertyChangedEventHandler _propertyChanged;
        private string _filename;
        private string _filePath;

        public event PropertyChangedEventHandler PropertyChanged
        {
            add => _propertyChanged += value;
            remove => _propertyChanged -= value;
        }

        public string Filename
        {
            get => _filename;
            set
            {
                if (_filename == value)
                    return;

                _filename = value;
                _propertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Filename)));
            }
        }

        public string FilePath
        {
            get => _filePath;
            set
            {
                if (_filePath == value)
                    return;

                _filePath = value;
                _propertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(FilePath)));

                // HasFilePath is computed from FilePath, so bindings on it are told here; setting
                // "" or null makes it false.
                _propertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(HasFilePath)));
            }

        }

        public bool HasFilePath => !string.IsNullOrEmpty(FilePath);

        public bool PlayFile()
        {
            // UseShellExecute lets a document path open in the program the system associates with
            // it, not only an executable.
            var info = new ProcessStartInfo(FilePath)
            {
                UseShellExecute = true,
            };

            try
            {
                Process.Start(info);
            }
            catch (Exception e)
            {
                // Launch failures are logged and not rethrown, so the click handler never sees an
                // exception; the result says the launch failed.
                AccountIteratorFactory.CurrentUser?.LogDiagnostic("Failed to launch process.", new LogFlowLogException(e), AccountIteratorFactory.CurrentServer, Environment.NewLine + "FilePath=" + FilePath, LogType.Info);
                return false;
            }

            // True means only that Process.Start did not throw.
            return true;
        }

        internal void SetFile(BaseIterator file)
        {
            // Uses FilePath, which BaseIterator fixes at construction, so directories set later
            // with SetDirectory are not seen; "C:\a\b.txt" gives Filename "b.txt".
            FilePath = file.FilePath;
            Filename = Path.GetFileName(file.FilePath);
        }
    }

    /// <summary>
    /// A failure as the diagnostic log records it, wrapping the exception that was thrown.
    /// </summary>
    internal class LogFlowLogException : Exception
    {
        internal LogFlowLogException(Exception inner) : base(inner.Message, inner)
        {
        }
    }

    internal enum LogType
    {
        Info
    }

    internal static class LogFlowLog
    {
        /// <summary>
        /// Writes one line to the trace listeners: kind, user at machine, message, the exception's
        /// message and the details.
        /// </summary>
        internal static void LogDiagnostic(this string user, string message, LogFlowLogException exception, string server, string details, LogType type)
        {
            // details comes first with a newline in PlayFile, so it starts on a new line of the
            // trace output.
            Trace.WriteLine($"{type} {user}@{server}: {message} {exception.Message}{details}");
        }
    }
}
