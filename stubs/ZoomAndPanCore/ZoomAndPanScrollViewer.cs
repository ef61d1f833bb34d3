// Stands in for ZoomAndPanCore.ZoomAndPanScrollViewer: a ScrollViewer whose content is scaled by
// SetZoom (a layout scale, so the scroll bars follow the zoomed size) and panned by dragging with
// the left mouse button. SetZoom takes the length that the content's shorter side is shown at.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ZoomAndPanCore;

public class ZoomAndPanScrollViewer : ScrollViewer
{
    private readonly ScaleTransform _scale = new(1, 1);
    private Point? _dragStart;

    public ZoomAndPanScrollViewer()
    {
        HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
        VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
    }

    /// <summary>
    /// 1 shows the content at its own size; 2 doubles it.
    /// </summary>
    public double Zoom => _scale.ScaleX;

    /// <summary>
    /// Shows the content with its shorter side at length (device-independent pixels), e.g. 300 for
    /// a 400×300 picture shows it at its own size.
    /// </summary>
    public void SetZoom(double length)
    {
        if (Content is not FrameworkElement content)
            return;
        var zoom = length / Math.Min(content.ActualWidth, content.ActualHeight);
        if (double.IsNaN(zoom) || double.IsInfinity(zoom) || zoom <= 0)
            return;
        _scale.ScaleX = _scale.ScaleY = zoom;
    }

    protected override void OnContentChanged(object oldContent, object newContent)
    {
        base.OnContentChanged(oldContent, newContent);
        if (oldContent is FrameworkElement oldElement)
            oldElement.LayoutTransform = Transform.Identity;
        if (newContent is FrameworkElement newElement)
            newElement.LayoutTransform = _scale;
    }

    protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
    {
        base.OnPreviewMouseLeftButtonDown(e);
        // Only a press on the content pans; the scroll bars keep their own clicks.
        if (Content is not UIElement content || !content.IsMouseOver)
            return;
        _dragStart = e.GetPosition(this);
        CaptureMouse();
    }

    protected override void OnPreviewMouseMove(MouseEventArgs e)
    {
        base.OnPreviewMouseMove(e);
        if (_dragStart is not Point start || e.LeftButton != MouseButtonState.Pressed)
            return;
        var position = e.GetPosition(this);
        ScrollToHorizontalOffset(HorizontalOffset - (position.X - start.X));
        ScrollToVerticalOffset(VerticalOffset - (position.Y - start.Y));
        _dragStart = position;
    }

    protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
    {
        base.OnPreviewMouseLeftButtonUp(e);
        if (_dragStart is null)
            return;
        _dragStart = null;
        ReleaseMouseCapture();
    }
}
