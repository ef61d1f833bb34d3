// Stands in for DevExpress.Xpf.Core.ApplicationThemeHelper: keeps the application's theme name.
// The plain WPF controls that stand in for the themed ones draw with the system theme.
namespace DevExpress.Xpf.Core;

public static class ApplicationThemeHelper
{
    public static string ApplicationThemeName { get; set; } = "";
}
