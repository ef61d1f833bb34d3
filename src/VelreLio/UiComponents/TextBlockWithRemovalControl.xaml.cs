using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace VelreLio.UiComponents
{
	/// <summary>
	/// Interaction logic for tag remover control
	/// </summary>
	public partial class TextBlockWithRemovalControl : UserControl
	{
		/// <summary>
		/// Registered as a dependency property so the XAML TextBlock can bind to it through the
		/// UserControl ancestor. It defaults to an empty string rather than null.
		/// </summary>
		public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
			nameof(Text),
			typeof(string),
			typeof(TextBlockWithRemovalControl),
			new PropertyMetadata(string.Empty)
		);

		public TextBlockWithRemovalControl()
		{
			InitializeComponent();
		}

		private void OnMouseEnter(object sender, MouseEventArgs e)
		{
			Focus();
		}

		private void OnMouseLeave(object sender, MouseEventArgs e)
		{
			Focus();
		}

		/// <summary>
		/// Go only through GetValue and SetValue so that bindings and code see the same value.
		/// </summary>
		public string Text
		{
			get { return (string)GetValue(TextProperty); }
			set { SetValue(TextProperty, value); }
		}

		/// <summary>
		/// Takes the entry out of the panel that shows it. Text keeps its value, so the handlers that
		/// the click reaches next can still read what was removed.
		/// </summary>
		private void BtnRemove_Click(object sender, RoutedEventArgs e)
		{
			(Parent as Panel)?.Children.Remove(this);
		}
	}
}
