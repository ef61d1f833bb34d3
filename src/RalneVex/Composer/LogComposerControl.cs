using System.IO;
using System.Windows;
using System.Windows.Controls;
using VelreLio.Models;

namespace RalneVex.Composer;

/// <summary>
/// The log composer the main window holds under the name "WatcherComposer": the files offered for
/// import, of which the user selects some, and the log of what the case file browser's jobs did.
/// </summary>
public class LogComposerControl : UserControl
{
    internal ListView ImportsListView { get; } = new() { SelectionMode = SelectionMode.Extended, AllowDrop = true };

    /// <summary>
    /// Under the import list: the main window imports the list's selection into the case.
    /// </summary>
    internal Button ImportButton { get; } = new() { Content = "Import" };

    internal LogComposerLogger Logger { get; }

    public LogComposerControl()
    {
        var lines = new ListBox();
        Logger = new LogComposerLogger(lines.Items);
        var panel = new DockPanel();
        ImportsListView.Drop += (_, e) => Offer(e.Data.GetData(DataFormats.FileDrop) as string[] ?? []);
        DockPanel.SetDock(ImportsListView, Dock.Top);
        DockPanel.SetDock(ImportButton, Dock.Top);
        panel.Children.Add(ImportsListView);
        panel.Children.Add(ImportButton);
        panel.Children.Add(lines);
        Content = panel;
    }

    /// <summary>
    /// Offers the dropped files and folders for import, each under its name at the case's top.
    /// </summary>
    private void Offer(IEnumerable<string> paths)
    {
        foreach (var path in paths)
            ImportsListView.Items.Add(new ImportedFileModel { ComparedPath = path, RelativePath = "\\" + Path.GetFileName(path), FileSize = File.Exists(path) ? new FileInfo(path).Length : null });
    }

    /// <summary>
    /// Takes the entries that the case now holds off the list.
    /// </summary>
    internal void RemoveImported(IEnumerable<ImportedFileModel> caseFiles)
    {
        var held = caseFiles.Select(static x => x.ComparedPath).ToHashSet();
        foreach (var item in ImportsListView.Items.Cast<ImportedFileModel>().Where(x => held.Contains(x.ComparedPath)).ToList())
            ImportsListView.Items.Remove(item);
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
/// The log of one job: Start opens it with its title, End closes it with a blank line.
/// Each line is shown as written, files by their path in the case.
/// </summary>
internal class LogComposerLogger(ItemCollection lines)
{
    internal void Start(string title)
    {
        lines.Clear();
        lines.Add(title);
    }

    internal void Write(string message, Actions.InvokeTask kind) => lines.Add(message);

    internal void WriteAll(IEnumerable<string> messages, Actions.InvokeTask kind)
    {
        foreach (var message in messages)
            Write(message, kind);
    }

    internal void WriteAll(IEnumerable<ImportedFileModel> files)
    {
        foreach (var file in files)
            lines.Add(file.RelativePath);
    }

    internal void End() => lines.Add(string.Empty);
}
