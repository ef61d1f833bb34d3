/*
 * Code-behind for a user control that only loads its XAML markup.
 */
using System.Windows.Controls;

namespace VelreLio.UiComponents
{
	public partial class TagExpanderControl : UserControl
	{
		public TagExpanderControl()
		{
			InitializeComponent();
		}
	}
}
