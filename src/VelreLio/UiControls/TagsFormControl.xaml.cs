/*
 * Builds the tag form for a CollectionManagerTask: one labelled editor per template mapping, then
 * one expander per attribute listing its tags with remove buttons. Choice templates get a combo
 * box and the other entry types a text box. Edits reach the case through CommitAsync: text when a
 * box loses focus, a choice when the selection changes, and null when a tag is removed. The
 * _isInitializing flag keeps the handlers from writing while the form is built or while a combo is
 * set back to the case's value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using GeneralDatabaseShared;
using RalneVex.Composer;
using RalneVex.Tasks;
using GeneralShared.OrchestrateShared;
using VelreLio.Pools;
using VelreLio.Resolver;
using VelreLio.UiComponents;

namespace VelreLio.UiControls;

/// <summary>
///     Interaction logic for TagsFormControl.xaml
/// </summary>
public partial class TagsFormControl
{
    /// <summary>
    /// This is true during construction and while RefreshSelectionAsync assigns a selection, so the
    /// handlers ignore events raised then.
    /// </summary>
    private bool _isInitializing = true;

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal TagsFormControl(CollectionManagerTask vm)
    {
        InitializeComponent();
        DataContext = vm;
        // A removal control's click and a choice's selection reach the form after the entry's own
        // handlers.
        AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(OnEntryCleared));
        AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(OnTagSelectionChanged));

        // The loop runs over a copy because entries for attributes are later added to vm.Mappings.
        foreach (var mapping in vm.Mappings.ToList())
        {
            // A template that no mapping holds yields null and gets no entry.
            var entry = CreateTemplateEntry(mapping.Template(), mapping.Tag, vm);
            if (entry is not null)
                EntriesPanel.Children.Add(entry.Element);
        }

        // The case's other tags, one expander per attribute.
        foreach (var attribute in vm.Attributes)
        {
            var expander = new TagExpanderControl();
            expander.TbExpanderHeader.Text = attribute.Name;
            foreach (var mapping in attribute.Mappings.ToList())
                AddEntries(mapping.Tag, vm, expander.ItemsPanel.Children, vm.Mappings);
            EntriesPanel.Children.Add(expander);
        }

        _isInitializing = false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void AddEntries(ConfigurationReponse tag, CollectionManagerTask viewModel,
        UIElementCollection children, ICollection<GetterMappingPool> mappings)
    {
        // Finds the attribute whose mappings contain this tag, compared with ==. A tag that
        // belongs to no attribute adds nothing.
        var attribute = viewModel.Attributes.FirstOrDefault(x => x.Mappings.Any(m => m.Tag == tag));
        var entry = attribute is null ? null : CreateAttributeEntry(tag, attribute, viewModel);
        if (entry is null)
            return;
        children.Add(entry.Element);
        // The mapping is registered only after its element is shown.
        mappings.Add(entry.Mapping);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static TagEntry? CreateAttributeEntry(ConfigurationReponse tag,
        GlobalAttrComp attribute, CollectionManagerTask viewModel)
    {
        var mapping = attribute.Mappings.FirstOrDefault(x => x.Tag == tag);
        if (mapping is null)
            return null;
        // Its remove button clears the tag through OnEntryCleared.
        var element = new TextBlockWithRemovalControl { Text = $"{tag.Display}: {tag.Value}", Tag = mapping };
        return new TagEntry(element, mapping);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private TagEntry? CreateTemplateEntry(ITagTemplateProperties template, ConfigurationReponse existingTag,
        CollectionManagerTask viewModel)
    {
        var mapping = viewModel.Mappings.FirstOrDefault(x => x.Template() == template);
        if (mapping is null)
            return null;

        var panel = new StackPanel { Margin = new Thickness(0, 0, 0, 6) };
        // The label falls back to Name when Display is null; for example, Name "Priority" with
        // Required set shows "Priority *".
        panel.Children.Add(new TextBlock { Text = (template.Display ?? template.Name) + (template.Required ? " *" : "") });
        if (template.EntryType == FormEntryType.Choice)
        {
            // Null Choices leave the combo empty, and FindItem then finds no item.
            var choices = template.Choices ?? [];
            var items = choices.Select(static x => new ComboBoxItem { Content = x }).ToList();
            var combo = new ComboBox { ItemsSource = items, Tag = mapping, ToolTip = template.Watermark };
            // The selection is set before the handler is attached. For example, with choices
            // ["Low", "High"] and a stored "High", item 1 is selected; a missing or unknown value
            // selects nothing.
            combo.SelectedItem = FindItem(choices, existingTag?.Value, items);
            combo.SelectionChanged += OnValueSelectionChanged;
            panel.Children.Add(combo);
        }
        else
        {
            // LongText gets a multi-line wrapping box of at least three lines, and every other
            // type gets a single line.
            var longText = template.EntryType == FormEntryType.LongText;
            var box = new TextBox
            {
                Text = existingTag?.Value ?? "",
                Tag = mapping,
                ToolTip = template.Watermark,
                AcceptsReturn = longText,
                TextWrapping = longText ? TextWrapping.Wrap : TextWrapping.NoWrap,
                MinLines = longText ? 3 : 1
            };
            // The value is committed when focus leaves the box, not on each keystroke.
            box.LostFocus += OnEntryCommitted;
            panel.Children.Add(box);
        }
        return new TagEntry(panel, mapping);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static ComboBoxItem? FindItem(string[] values,
        string tagToFind, List<ComboBoxItem> items)
    {
        var index = Array.IndexOf(values, tagToFind);
        // The bounds check covers a values array longer than the item list.
        return index >= 0 && index < items.Count ? items[index] : null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private async void OnEntryCommitted(object sender, RoutedEventArgs e)
    {
        if (_isInitializing || sender is not TextBox { Tag: GetterMappingPool mapping } box)
            return;
        // Only a changed value is written.
        if (box.Text == (mapping.Tag?.Value ?? ""))
            return;
        // A missing tag compares as "", so an empty box writes nothing for it; emptying a box that
        // held a value commits "", not null.
        await CommitAsync(mapping, box.Text);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private async void OnEntryCleared(object sender, RoutedEventArgs e)
    {
        // The removal control has already left its panel; its Tag still names the mapping.
        var source = e.OriginalSource as FrameworkElement;
        // The click's source may be a part inside the removal control, so the loop walks up the
        // parents. A click on any other button ends at null and is ignored.
        while (source is not null and not TextBlockWithRemovalControl)
            source = source.Parent as FrameworkElement;
        if (_isInitializing || source?.Tag is not GetterMappingPool mapping)
            return;
        await CommitAsync(mapping, null);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private async void OnTagSelectionChanged(object sender,
        SelectionChangedEventArgs e)
    {
        // A choice's selection stays inside the form, so no selector around it takes it as its
        // own.
        e.Handled = true;
        // Awaiting a completed task lets the handler finish at once; marking the event handled is
        // its only effect.
        await Task.CompletedTask;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private async Task RefreshSelectionAsync(ComboBox combo)
    {
        // Shows the value the case now holds, without committing it again.
        await combo.Dispatcher.InvokeAsync(() =>
        {
            var mapping = (GetterMappingPool)combo.Tag;
            // Assigning SelectedItem raises SelectionChanged, and this flag stops
            // OnValueSelectionChanged from committing that change again.
            _isInitializing = true;
            combo.SelectedItem = FindItem(mapping.Template().Choices ?? [], mapping.Tag?.Value, (List<ComboBoxItem>)combo.ItemsSource);
            _isInitializing = false;
        });
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private async void OnValueSelectionChanged(object sender,
        SelectionChangedEventArgs e)
    {
        if (_isInitializing || sender is not ComboBox { Tag: GetterMappingPool mapping } combo)
            return;
        var value = (combo.SelectedItem as ComboBoxItem)?.Content as string;
        // A cleared selection gives null, which matches a missing tag, so nothing is written.
        if (value != mapping.Tag?.Value)
            await CommitAsync(mapping, value);
        // This runs even without a commit, so the combo ends up showing whatever mapping.Tag now
        // holds.
        await RefreshSelectionAsync(combo);
    }

    /// <summary>
    /// Writes the value (null clears it) to the case in the database, off the UI thread.
    /// </summary>
    private static Task CommitAsync(GetterMappingPool mapping, string? value)
        => Task.Run(() => ProccesorMappingPool.Instance.DoInWriteTran(DbWriteTranOps.None, tran => mapping.SetValue(tran, value)));

    /// <summary>
    /// Pairs the element placed in the form with the mapping it edits, so AddEntries can register
    /// that mapping too.
    /// </summary>
    private record TagEntry(UIElement Element, GetterMappingPool Mapping);
}
