using MahApps.Metro.IconPacks;
using System;

namespace RalneVex.Tasks;

/// <summary>
/// Each instance holds a factory rather than an icon. A WPF element can have only one parent, so
/// every place that shows an icon needs a new control from ChangeProduct.
/// </summary>
class ConfigManagerTask
{
    private readonly Func<PackIconControlBase> _controlCreator;
    /// <summary>
    /// The constructor is private, so the static instances below are the only ones.
    /// </summary>
    ConfigManagerTask(Func<PackIconControlBase> controlCreator)
    {
        _controlCreator = controlCreator;
    }
    internal PackIconControlBase ChangeProduct()
    {
        return _controlCreator();
    }
    /// <summary>
    /// The brush is read each time the factory runs, not when the type is initialised, so new icons
    /// pick up the current ColorChartService colours.
    /// </summary>
    private static readonly ConfigManagerTask _sendPlus = new(() => new PackIconBootstrapIcons
    {
        Foreground = ColorChartServiceSelector.ColorChartService._ThresholdModel,
        Kind = BootstrapIconsKind.SendPlusFill
    });
    internal static ConfigManagerTask EnableProduct()
    {
        return _sendPlus;
    }
    private static readonly ConfigManagerTask _receipt = new(() => new PackIconBootstrapIcons
    {
        Foreground = ColorChartServiceSelector.ColorChartService._ValidationModel,
        Kind = BootstrapIconsKind.ReceiptCutoff
    });
    internal static ConfigManagerTask PostProduct()
    {
        return _receipt;
    }
    private static readonly ConfigManagerTask _search = new(() => new PackIconPicolIcons
    {
        Foreground = ColorChartServiceSelector.ColorChartService.ColorField,
        Kind = PicolIconsKind.Search
    });
    internal static ConfigManagerTask UpdateProduct()
    {
        return _search;
    }
    private static readonly ConfigManagerTask _sendDash = new(() => new PackIconBootstrapIcons
    {
        Foreground = ColorChartServiceSelector.ColorChartService._VectorModel,
        Kind = BootstrapIconsKind.SendDashFill
    });
    internal static ConfigManagerTask RateProduct()
    {
        return _sendDash;
    }
    private static readonly ConfigManagerTask _userPen = new(() => new PackIconFontAwesome
    {
        Foreground = ColorChartServiceSelector.ColorChartService._PathIterator,
        Kind = PackIconFontAwesomeKind.UserPenSolid
    });
    internal static ConfigManagerTask FillProduct()
    {
        return _userPen;
    }
    private static readonly ConfigManagerTask _database = new(() => new PackIconFontAwesome
    {
        Foreground = ColorChartServiceSelector.ColorChartService._OrderPrototype,
        Kind = PackIconFontAwesomeKind.Database
    });
    internal static ConfigManagerTask GetProduct()
    {
        return _database;
    }
    private static readonly ConfigManagerTask _journals = new(() => new PackIconBootstrapIcons
    {
        Kind = BootstrapIconsKind.Journals,
        Foreground = ColorChartServiceSelector.ColorChartService.NodeIterator
    });
    internal static ConfigManagerTask ConcatProduct()
    {
        return _journals;
    }
}
