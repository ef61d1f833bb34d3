using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using RalneVex.Composer;
using RalneVex.Tasks;
using GeneralShared.OrchestrateShared;
using VelreLio.Pools;
using VelreLio.Resolver;

namespace VelreLio.UiControls;

/// <summary>
///     Interaction logic for TagsFormControl.xaml
/// </summary>
public partial class TagsFormControl
{
    private bool _isInitializing = true;

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal TagsFormControl(CollectionManagerTask vm) { }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void AddEntries(ConfigurationReponse tag, CollectionManagerTask viewModel,
        UIElementCollection children, ICollection<GetterMappingPool> mappings) { }

    /// <summary>
    /// The result may be null, so callers must check it.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static TagEntry? CreateAttributeEntry(ConfigurationReponse tag,
        GlobalAttrComp attribute, CollectionManagerTask viewModel) => null;

    [MethodImpl(MethodImplOptions.NoInlining)]
    private TagEntry? CreateTemplateEntry(ITagTemplateProperties template, ConfigurationReponse existingTag,
        CollectionManagerTask viewModel) => null;

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static ComboBoxItem? FindItem(string[] values,
        string tagToFind, List<ComboBoxItem> items) => null;

    /// <summary>
    /// async void matches the event handler signature, so an exception escaping it is not seen by
    /// the caller but raised on the dispatcher.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private async void OnEntryCommitted(object sender, RoutedEventArgs e) { }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private async void OnEntryCleared(object sender, RoutedEventArgs e) { }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private async void OnTagSelectionChanged(object sender,
        SelectionChangedEventArgs e) { }

    /// <summary>
    /// Returns a Task, unlike the handlers, so callers can await it and observe its exceptions.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private async Task RefreshSelectionAsync(ComboBox combo) { }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private async void OnValueSelectionChanged(object sender,
        SelectionChangedEventArgs e) { }

    /// <summary>
    /// Pairs a built UI element with the getter mapping it was created for.
    /// </summary>
    private record TagEntry(UIElement Element, GetterMappingPool Mapping);
}
