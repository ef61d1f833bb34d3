using Brush = System.Windows.Media.Brush;
using Brushes = System.Windows.Media.Brushes;

namespace RalneVex.Tasks;

/// <summary>
/// The colours the icons of ConfigManagerTask are drawn in; ColorChartService is the chart in use
/// and can be swapped for another.
/// </summary>
internal static class ColorChartServiceSelector
{
    internal static ColorChart ColorChartService { get; set; } = new();

    internal class ColorChart
    {
        internal Brush _ThresholdModel = Brushes.SeaGreen;
        internal Brush _ValidationModel = Brushes.SteelBlue;
        internal Brush ColorField = Brushes.DimGray;
        internal Brush _VectorModel = Brushes.IndianRed;
        internal Brush _PathIterator = Brushes.DarkOrange;
        internal Brush _OrderPrototype = Brushes.SlateBlue;
        internal Brush NodeIterator = Brushes.CornflowerBlue;
    }
}
