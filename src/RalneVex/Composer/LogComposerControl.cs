using System.Windows.Controls;
using VelreLio.Models;

namespace RalneVex.Composer;

/// <summary>
/// The log composer the main window holds under the name "WatcherComposer": the files offered for
/// import, of which the user selects some, and the log of what the case file browser's jobs did.
/// </summary>
public class LogComposerControl : UserControl
{
    internal ListView ImportsListView { get; } = new() { SelectionMode = SelectionMode.Extended };

    internal LogComposerLogger Logger { get; }

    public LogComposerControl()
    {
        var lines = new ListBox();
        Logger = new LogComposerLogger(lines.Items);
        var panel = new DockPanel();
        DockPanel.SetDock(ImportsListView, Dock.Top);
        panel.Children.Add(ImportsListView);
        panel.Children.Add(lines);
        Content = panel;
    }
}

/// <summary>
/// The kinds of line a job logs.
/// </summary>
internal static class Actions
{
    internal enum InvokeTask
    {
        IntegratorTask
    }
}

/// <summary>
/// The log of one job: StartTask opens it with its title, NewTask closes it with a blank line.
/// Each line is shown as written, files by their path in the case.
/// </summary>
internal class LogComposerLogger(ItemCollection lines)
{
    internal void StartTask(string title)
    {
        lines.Clear();
        lines.Add(title);
    }

    internal void ReverseTask(string message, Actions.InvokeTask kind) => lines.Add(message);

    internal void SearchTask(IEnumerable<string> messages, Actions.InvokeTask kind)
    {
        foreach (var message in messages)
            ReverseTask(message, kind);
    }

    internal void SearchTask(IEnumerable<ImportedFileModel> files)
    {
        foreach (var file in files)
            lines.Add(file.RelativePath);
    }

    internal void NewTask() => lines.Add(string.Empty);
}
