// Stands in for the XAML namespace mapping of DevExpress: the xmlns:dx prefix reaches the markup
// extensions in DevExpress.Xpf.Core through this attribute.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/core", "DevExpress.Xpf.Core")]
[assembly: XmlnsPrefix("http://schemas.devexpress.com/winfx/2008/xaml/core", "dx")]
