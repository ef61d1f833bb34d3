/*
 * Shows a modal prompt for text or a password that stays open until a caller-supplied validator
 * accepts the input or the user cancels. OK runs the validator on a worker thread with the entered
 * text, the window and the token of the caller's canceller, then closes on a valid result or
 * offers a retry. The static helpers build the window, block on ShowDialog and read the stored
 * result. Cancels are ignored while validation runs.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using MahApps.Metro.Controls;
using VelreLio.Rules;
using VelreLio.States;

namespace VelreLio.UiComponents
{
	/// <summary> 
	/// Can be used to query for text input from the user.
	/// </summary>
	public partial class TextInputWindow : MetroWindow
	{
		/// <summary>
		/// True while OK's validation runs; both cancel paths return without closing while it is
		/// set.
		/// </summary>
		private volatile bool IsRunning = false;
		private readonly bool IsPassword;
		private readonly UtilsAlgoState _options;
		private readonly Func<string, TextInputWindow, CancellationToken?, IssuerRule> _validateInput;
		private readonly CancellationTokenSource _customCanceler;
		/// <summary>
		/// Replaced only by a valid validator result; otherwise the invalid rule built in the
		/// constructor is what the helpers return.
		/// </summary>
		private IssuerRule _result;

		internal TextInputWindow(
			bool isPassword, 
			UtilsAlgoState options, 
			Window owner, 
			Func<string, TextInputWindow, CancellationToken?, IssuerRule> validateInput,
			CancellationTokenSource customCanceler = null)
		{
			InitializeComponent();

			Owner = owner;

			IsPassword = isPassword;

			_options = options;

			_validateInput = validateInput;

			_customCanceler = customCanceler;

			// The caller's canceller asks for cancel as the Cancel button does.
			_customCanceler?.Token.Register(() => Dispatcher.InvokeAsync(() => OnCancelRequested(_customCanceler, EventArgs.Empty)));

			// stays invalid when the user cancels
			_result = new IssuerRule()
			{
				IsValid = false
			};

			// Only the box matching the password flag is shown; every reader and writer of the
			// input uses the same flag to pick one.
			PbValue.Visibility = isPassword ? Visibility.Visible : Visibility.Collapsed;
			TxtValue.Visibility = isPassword ? Visibility.Collapsed : Visibility.Visible;
		}

		internal bool IsPasswordInput() => IsPassword;

		internal UtilsAlgoState Options() => _options;

		/// <summary>
		/// Gets the inputted text.
		/// </summary>
		/// <value>The inputted text.</value>
		public string InputtedText
		{
			get
			{
				if (IsPassword)
				{
					return PbValue.Password;
				}
				else
				{
					return TxtValue.Text;
				}
			}
			set
			{
				if (IsPassword)
				{
					PbValue.Password = value;
				}
				else
				{
					TxtValue.Text = value;
				}
			}
		}

		/// <summary>
		/// Blocks on ShowDialog; returns the validator's result after a valid input, or the initial
		/// invalid rule after any cancel or close.
		/// </summary>
		[Obsolete("Use BestInputDialog instead.")]
		internal static IssuerRule AskText(UtilsAlgoState options, Window owner, Func<string, TextInputWindow, CancellationToken?, IssuerRule> validateInput, CancellationTokenSource customCanceler = null)
		{
			var win = new TextInputWindow(false, options, owner, validateInput, customCanceler);
			win.ShowDialog();
			return win._result;
		}

		[Obsolete("Use BestInputDialog instead.")]
		internal static IssuerRule AskPassword(UtilsAlgoState options, Window owner, Func<string, TextInputWindow, CancellationToken?, IssuerRule> validateInput, CancellationTokenSource customCanceler = null)
		{
			var win = new TextInputWindow(true, options, owner, validateInput, customCanceler);
			win.ShowDialog();
			return win._result;
		}

		[Obsolete("Use BestInputDialog instead.")]
		internal static bool AskPasswordAndRun(UtilsAlgoState options, Window owner, Action<string> action, CancellationTokenSource customCanceler = null)
		{
			// The validator only wraps the action through IssuerRule.Attempt with the options'
			// action name; the window and the cancellation token are not passed to the action.
			Func<string, TextInputWindow, CancellationToken?, IssuerRule> validateInput = (x, w, c) => IssuerRule.Attempt(action, x, options.ActionName);

			var win = new TextInputWindow(true, options, owner, validateInput, customCanceler);
			win.ShowDialog();
			return win._result.IsValid;
		}

		[Obsolete("Use BestInputDialog instead.")]
		internal static bool RestartSpecification(UtilsAlgoState options, Window owner, Action<string> action, CancellationTokenSource customCanceler = null)
		{
			Func<string, TextInputWindow, CancellationToken?, IssuerRule> validateInput = (x, w, c) => IssuerRule.Attempt(action, x, options.ActionName);

			var win = new TextInputWindow(true, options, owner, validateInput, customCanceler);
			win.ShowDialog();
			return win._result.IsValid;
		}

		private async void BtnOk_Click(object sender, RoutedEventArgs e)
		{
			bool tryAgain;
			do
			{
				IsRunning = true;
				BtnOk.IsEnabled = false;
				// Cancel stays clickable while running, but its handler returns early until
				// IsRunning is cleared.
				BtnCancel.IsEnabled = true;
				MainProgressBar.IsIndeterminate = true;
				MainProgressBar.Visibility = Visibility.Visible;
				string val;
				if (IsPassword)
				{
					val = PbValue.Password;
				}
				else
				{
					val = TxtValue.Text;
				}
				// Stays null when no canceller was given, so the validator then gets no token.
				CancellationToken? tok = default;
				if (_customCanceler is not null)
					tok = _customCanceler.Token;
				// The validator runs off the UI thread; the await resumes on the UI thread, so the
				// controls below are updated there.
				IssuerRule result = await Task.Run(() => _validateInput(val, this, tok));
				IsRunning = false;
				BtnOk.IsEnabled = true;
				MainProgressBar.IsIndeterminate = false;
				MainProgressBar.Visibility = Visibility.Collapsed;
				if (result.IsValid)
				{
					_result = result;
					Close();
					tryAgain = false;
				}
				else
				{
					var msg = result.PopupMessage is not null ? result.PopupMessage : "Did not succeed";

					// Yes repeats the loop and reruns validation on the same input; No leaves the
					// window open for editing or cancelling.
					tryAgain = this.MessageDialog(msg, "Try again?", true);
				}
			}
			while (tryAgain);
		}

		private void BtnCancel_Click(object sender, RoutedEventArgs e)
		{
			if (IsRunning)
			{
				return;
			}
			IsRunning = false;
			// _result is still the constructor's invalid rule here, because a valid result closes
			// the window before cancel can run.
			_result.PopupMessage = null;
			Close();
		}


		private void OnCancelRequested(object sender, EventArgs e)
		{
			// A cancel requested through the canceller during validation is dropped here; the
			// validator still receives that same token.
			if (IsRunning)
			{
				return;
			}
			IsRunning = false;
			_result.PopupMessage = null;
			Close();
		}

		/// <summary>
		/// Asks the question over this window; true only for Yes. Without yesNo it only informs,
		/// and gives false.
		/// </summary>
		private bool MessageDialog(string message, string caption, bool yesNo)
		{
			return MessageBox.Show(this, message, caption, yesNo ? MessageBoxButton.YesNo : MessageBoxButton.OK) == MessageBoxResult.Yes;
		}

		#region extra_stuff

		private void SetInputText(string text)
		{
			if (IsPassword)
				PbValue.Password = text;
			else
				TxtValue.Text = text;
		}

		private void OnTextChanged(string text)
		{
			// do nothing
		}

		private void OnTextAccepted(string text)
		{
			// do nothing
		}

		private void OnTextRejected(string text)
		{
			// do nothing
		}

		#endregion // extra_stuff
	}
}
