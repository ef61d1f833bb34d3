// Stands in for the XAML namespace mapping of MahApps.Metro: the windows' xmlns:mah prefix reaches
// the controls in MahApps.Metro.Controls through this attribute.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]
[assembly: XmlnsPrefix("http://metro.mahapps.com/winfx/xaml/controls", "mah")]
