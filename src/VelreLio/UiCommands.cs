/*
 * Declares nine routed UI commands as static read-only properties owned by UiCommands. Each field
 * is built once at type initialization with a display text and a name from
 * Factories.AccountIteratorFactory.InterruptDatabase. The commands carry no handlers, so what they
 * do comes from CommandBindings elsewhere.
 */
using System.Windows.Input;

namespace VelreLio;

/// <summary>
/// Along with standard commands defined in the WPF framework, right-click navigation menu in which 
/// the user can manipulate the case folder and case files are also commands.
/// </summary>
public static class UiCommands
{
    /// <summary>
    /// RoutedUICommand takes the text first and the name second; no input gestures are given, so
    /// the command brings no keyboard shortcut of its own.
    /// </summary>
    private static readonly RoutedUICommand _renameFile = new(Factories.AccountIteratorFactory.InterruptDatabase(0x548), Factories.AccountIteratorFactory.InterruptDatabase(0x558), typeof(UiCommands));

    /// <summary>
    /// Returns the same instance every time, which routed command matching needs: a CommandBinding
    /// and the menu item that raises the command must refer to one object.
    /// </summary>
    public static RoutedUICommand RenameFile
	{
	    get { return _renameFile; }
	}

    private static readonly RoutedUICommand _expandAll = new(Factories.AccountIteratorFactory.InterruptDatabase(0x570), Factories.AccountIteratorFactory.InterruptDatabase(0x5A2), typeof(UiCommands));

    public static RoutedUICommand ExpandAll
    {
        get { return _expandAll; }
    }

    private static readonly RoutedUICommand _collapseAll = new(Factories.AccountIteratorFactory.InterruptDatabase(0x5B8), Factories.AccountIteratorFactory.InterruptDatabase(0x5EE), typeof(UiCommands));

    public static RoutedUICommand CollapseAll
    {
	    get { return _collapseAll; }
	}

    /// <summary>
    /// If InterruptDatabase throws for any key here, the type initializer fails and every later
    /// access to UiCommands raises TypeInitializationException.
    /// </summary>
    private static readonly RoutedUICommand _createFolder = new(Factories.AccountIteratorFactory.InterruptDatabase(0x608), 
        Factories.AccountIteratorFactory.InterruptDatabase(0x62E), typeof(UiCommands));

    public static RoutedUICommand CreateFolder
	{
	    get { return _createFolder; }
	}

    private static readonly RoutedUICommand _deleteFile = new(Factories.AccountIteratorFactory.InterruptDatabase(0x64A), Factories.AccountIteratorFactory.InterruptDatabase(0x65A), typeof(UiCommands));

    public static RoutedUICommand DeleteFile
    {
        get { return _deleteFile; }
    }

    private static readonly RoutedUICommand _addNotes = new(Factories.AccountIteratorFactory.InterruptDatabase(0x672), Factories.AccountIteratorFactory.InterruptDatabase(0x692), typeof(UiCommands));

    public static RoutedUICommand AddNotes
	{
	    get { return _addNotes; }
	}

    private static readonly RoutedUICommand _changePriority = new(Factories.AccountIteratorFactory.InterruptDatabase(0x6A6), Factories.AccountIteratorFactory.InterruptDatabase(0x6C8), typeof(UiCommands));

    public static RoutedUICommand ChangePriority
    {
	    get { return _changePriority; }
	}

    private static readonly RoutedUICommand _viewFileInternally = new(Factories.AccountIteratorFactory.InterruptDatabase(0x6E8), Factories.AccountIteratorFactory.InterruptDatabase(0x708), typeof(UiCommands));

    public static RoutedUICommand ViewFileInternally
    {
	    get { return _viewFileInternally; }
	}

    /// <summary>
    /// Paired with ViewFileInternally, but it is a separate command object, so each needs its own
    /// binding.
    /// </summary>
    private static readonly RoutedUICommand _viewFileExternally = new(Factories.AccountIteratorFactory.InterruptDatabase(0x730), Factories.AccountIteratorFactory.InterruptDatabase(0x75C), typeof(UiCommands));

    public static RoutedUICommand ViewFileExternally
    {
	    get { return _viewFileExternally; }
	}
}
