// Stands in for MahApps.Metro.IconPacks: icon controls that draw the shape of their Kind in their
// Foreground brush, scaled to the control; only the packs and kinds that the app uses.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MahApps.Metro.IconPacks;

public enum BootstrapIconsKind
{
    Journals,
    ReceiptCutoff,
    SendDashFill,
    SendPlusFill
}

public enum PicolIconsKind
{
    Search
}

public enum PackIconFontAwesomeKind
{
    Database,
    UserPenSolid
}

/// <summary>
/// Draws a 16x16 outline (Data) filled and stroked with Foreground.
/// </summary>
public abstract class PackIconControlBase : Control
{
    protected PackIconControlBase()
    {
        Width = 16;
        Height = 16;
        Focusable = false;
    }

    protected abstract string Data { get; }

    protected static FrameworkPropertyMetadata KindMetadata(object defaultKind) =>
        new(defaultKind, FrameworkPropertyMetadataOptions.AffectsRender);

    protected override void OnRender(DrawingContext drawingContext)
    {
        var geometry = Geometry.Parse(Data).Clone();
        var scale = Math.Min(ActualWidth, ActualHeight) / 16;
        geometry.Transform = new ScaleTransform(scale, scale);
        drawingContext.DrawGeometry(Foreground, new Pen(Foreground, scale), geometry);
    }
}

public class PackIconBootstrapIcons : PackIconControlBase
{
    public static readonly DependencyProperty KindProperty = DependencyProperty.Register(
        nameof(Kind), typeof(BootstrapIconsKind), typeof(PackIconBootstrapIcons), KindMetadata(default(BootstrapIconsKind)));

    public BootstrapIconsKind Kind
    {
        get => (BootstrapIconsKind)GetValue(KindProperty);
        set => SetValue(KindProperty, value);
    }

    protected override string Data => Kind switch
    {
        BootstrapIconsKind.Journals => "M4,2 H12 V14 H4 Z M6,1 H14 V13",
        BootstrapIconsKind.ReceiptCutoff => "M3,1 H13 V12 L11,11 L9,12 L7,11 L5,12 L3,11 Z M3,14 H13",
        BootstrapIconsKind.SendDashFill => "M15,1 L1,7 L6,9 L8,15 Z M10,13 H15",
        _ => "M15,1 L1,7 L6,9 L8,15 Z M10,13 H15 M12.5,10.5 V15.5"
    };
}

public class PackIconPicolIcons : PackIconControlBase
{
    public static readonly DependencyProperty KindProperty = DependencyProperty.Register(
        nameof(Kind), typeof(PicolIconsKind), typeof(PackIconPicolIcons), KindMetadata(default(PicolIconsKind)));

    public PicolIconsKind Kind
    {
        get => (PicolIconsKind)GetValue(KindProperty);
        set => SetValue(KindProperty, value);
    }

    protected override string Data => "M6.5,1.5 A5,5 0 1 1 6.49,1.5 Z M10,10 L15,15";
}

public class PackIconFontAwesome : PackIconControlBase
{
    public static readonly DependencyProperty KindProperty = DependencyProperty.Register(
        nameof(Kind), typeof(PackIconFontAwesomeKind), typeof(PackIconFontAwesome), KindMetadata(default(PackIconFontAwesomeKind)));

    public PackIconFontAwesomeKind Kind
    {
        get => (PackIconFontAwesomeKind)GetValue(KindProperty);
        set => SetValue(KindProperty, value);
    }

    protected override string Data => Kind switch
    {
        PackIconFontAwesomeKind.Database => "M2,3 A6,2 0 1 0 14,3 A6,2 0 1 0 2,3 Z M2,3 V13 A6,2 0 0 0 14,13 V3 M2,8 A6,2 0 0 0 14,8",
        _ => "M6,1 A3,3 0 1 1 5.99,1 Z M1,14 C1,9 10,9 10,12 L10,14 Z M12,8 L15,11 L11,15 L9,15 L9,13 Z"
    };
}
