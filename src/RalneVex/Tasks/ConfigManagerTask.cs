/*
 * Supplies a fixed set of icon descriptors, each a shared static instance whose stored lambda
 * builds a MahApps pack icon with one glyph kind and one brush from
 * ColorChartServiceSelector.ColorChartService. Callers get a descriptor through its static
 * accessor and call CreateIcon wherever a new control is needed.
 */
using MahApps.Metro.IconPacks;
using System;

namespace RalneVex.Tasks;

/// <summary>
/// Each instance holds a factory rather than an icon. A WPF element can have only one parent, so
/// every place that shows an icon needs a new control from CreateIcon.
/// </summary>
class ConfigManagerTask
{
    /// <summary>
    /// Invoked only from CreateIcon and never at construction, so the brush property is read each
    /// time an icon is built rather than when the static field is set up.
    /// </summary>
    private readonly Func<PackIconControlBase> _controlCreator;
    /// <summary>
    /// Private by default, so the static fields below are the only instances that can exist.
    /// </summary>
    ConfigManagerTask(Func<PackIconControlBase> controlCreator)
    {
        _controlCreator = controlCreator;
    }
    /// <summary>
    /// Returns a brand-new control on every call; the instance itself holds no control to reuse.
    /// </summary>
    internal PackIconControlBase CreateIcon()
    {
        return _controlCreator();
    }
    /// <summary>
    /// Field initializers run in declaration order at type initialization, but they only store
    /// lambdas, so nothing is built or read from the color service at that point.
    /// </summary>
    private static readonly ConfigManagerTask _sendPlus = new(() => new PackIconBootstrapIcons
    {
        Foreground = ColorChartServiceSelector.ColorChartService.SendPlusBrush,
        Kind = BootstrapIconsKind.SendPlusFill
    });
    internal static ConfigManagerTask SendPlus()
    {
        return _sendPlus;
    }
    private static readonly ConfigManagerTask _receipt = new(() => new PackIconBootstrapIcons
    {
        Foreground = ColorChartServiceSelector.ColorChartService.ReceiptBrush,
        Kind = BootstrapIconsKind.ReceiptCutoff
    });
    internal static ConfigManagerTask Receipt()
    {
        return _receipt;
    }
    /// <summary>
    /// The base return type is what lets this entry use a different icon pack from its neighbours.
    /// </summary>
    private static readonly ConfigManagerTask _search = new(() => new PackIconPicolIcons
    {
        Foreground = ColorChartServiceSelector.ColorChartService.SearchBrush,
        Kind = PicolIconsKind.Search
    });
    internal static ConfigManagerTask Search()
    {
        return _search;
    }
    private static readonly ConfigManagerTask _sendDash = new(() => new PackIconBootstrapIcons
    {
        Foreground = ColorChartServiceSelector.ColorChartService.SendDashBrush,
        Kind = BootstrapIconsKind.SendDashFill
    });
    internal static ConfigManagerTask SendDash()
    {
        return _sendDash;
    }
    private static readonly ConfigManagerTask _userPen = new(() => new PackIconFontAwesome
    {
        Foreground = ColorChartServiceSelector.ColorChartService.UserPenBrush,
        Kind = PackIconFontAwesomeKind.UserPenSolid
    });
    internal static ConfigManagerTask UserPen()
    {
        return _userPen;
    }
    private static readonly ConfigManagerTask _database = new(() => new PackIconFontAwesome
    {
        Foreground = ColorChartServiceSelector.ColorChartService.DatabaseBrush,
        Kind = PackIconFontAwesomeKind.Database
    });
    internal static ConfigManagerTask Database()
    {
        return _database;
    }
    private static readonly ConfigManagerTask _journals = new(() => new PackIconBootstrapIcons
    {
        Kind = BootstrapIconsKind.Journals,
        Foreground = ColorChartServiceSelector.ColorChartService.JournalsBrush
    });
    internal static ConfigManagerTask Journals()
    {
        return _journals;
    }
}
