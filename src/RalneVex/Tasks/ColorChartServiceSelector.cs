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
        internal Brush SendPlusBrush = Brushes.SeaGreen;
        internal Brush ReceiptBrush = Brushes.SteelBlue;
        internal Brush SearchBrush = Brushes.DimGray;
        internal Brush SendDashBrush = Brushes.IndianRed;
        internal Brush UserPenBrush = Brushes.DarkOrange;
        internal Brush DatabaseBrush = Brushes.SlateBlue;
        internal Brush JournalsBrush = Brushes.CornflowerBlue;
    }
}
