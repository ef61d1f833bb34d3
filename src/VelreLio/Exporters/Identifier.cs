/*
 * Asks the user for Oracle or Replicon credentials through MahApps Metro login dialogs and keeps
 * the entered password as the token of a shared UtilsAlgoState. OracleLogin and
 * OracleUserDetailsLogin choose among three paths from that state: validate a stored value, prompt
 * and then validate, or report success with nothing done. The two OneAttempt methods always prompt
 * once, pass the password to a callback and to the state, then decide success from whatever value
 * the state's TestProduct returns. A null result from the validate-style methods and false from
 * the OneAttempt ones both cover a cancelled dialog.
 */
using MahApps.Metro.Controls.Dialogs;
using VelreLio.Rules;
using VelreLio.States;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace VelreLio.Exporters
{
    internal static class Identifier
    {
        /// <summary>
        /// Returns null when the dialog is cancelled, otherwise the rule produced by validateInput
        /// or a valid rule with a null message.
        /// </summary>
        internal static async Task<IssuerRule> OracleLogin(UtilsAlgoState state, MahApps.Metro.Controls.MetroWindow window, Func<string, IssuerRule> validateInput)
        {
            // When the QueryProduct flag is set through ValidateProduct it takes precedence over
            // the token check, so no dialog is shown even when no token is held.
            if (state.QueryProduct())
            {
                var storedValue = state.PatchProduct();

                return validateInput(storedValue);
            }
            else if (state.Token() == null)
            {
                // Reached only when the flag is clear and no token is held; a token that is
                // already held skips straight to the final Success.
                var result = await window.ShowLoginAsync("Oracle", "Do you want to login to oracle ? This is will prompt the username and password with editor configured", new LoginDialogSettings
                {
                    UsernamePlaceholder = "Username",
                    NegativeButtonVisibility = System.Windows.Visibility.Visible,
                    RememberCheckBoxVisibility = System.Windows.Visibility.Visible,
                    AffirmativeButtonText = "Login",
                    AnimateShow = true,
                    AnimateHide = true,
                    EnablePasswordPreview = true,
                    ColorScheme = window.MetroDialogOptions.ColorScheme
                });

                // Both a null result from the negative button and an empty username count as
                // backing out.
                if (string.IsNullOrEmpty(result?.Username)) return null;

                state.SetToken(result.Password);

                // validateInput gets the state's TestProduct value, not the typed password; the
                // password only becomes the token.
                return validateInput(state.TestProduct());
            }

            // A valid rule with a null message; Success never runs the empty action it is given.
            return IssuerRule.Success(() => { });
        }

        /// <summary>
        /// Same flow as OracleLogin with another dialog title. Null again means the user
        /// backed out.
        /// </summary>
        internal static async Task<IssuerRule> OracleUserDetailsLogin(UtilsAlgoState state, MahApps.Metro.Controls.MetroWindow window, Func<string, IssuerRule> validateInput)
        {
            if (state.QueryProduct())
            {
                return validateInput(state.PatchProduct());
            }
            else if (state.Token() == null)
            {
                var result = await window.ShowLoginAsync("Oracle User Detailes", "Do you want to login to oracle ? This is will prompt the username and password with editor configured", new LoginDialogSettings
                {
                    UsernamePlaceholder = "Username",
                    NegativeButtonVisibility = System.Windows.Visibility.Visible,
                    RememberCheckBoxVisibility = System.Windows.Visibility.Visible,
                    AffirmativeButtonText = "Login",
                    AnimateShow = true,
                    AnimateHide = true,
                    EnablePasswordPreview = true,
                    ColorScheme = window.MetroDialogOptions.ColorScheme
                }) ;

                // As in OracleLogin, a null result or an empty username returns null without
                // touching the token.
                if (string.IsNullOrEmpty(result?.Username)) return null;

                state.SetToken(result.Password);

                return validateInput(state.TestProduct());
            }
            return IssuerRule.Success(() => { });
        }

        /// <summary>
        /// Returns true only when TestProduct is null after the token is set, and false on a
        /// cancelled dialog or on any non-null value, the latter after an error message.
        /// </summary>
        internal static async Task<bool> OracleLoginOneAttempt(UtilsAlgoState state, MahApps.Metro.Controls.MetroWindow window, Action<string> onPassword)
        {
            // The body runs exactly once because the condition is false, and every path inside it
            // returns.
            do
            {
                var result = await window.ShowLoginAsync("Oracle", $"Do you want to login to oracle? This is will prompt the username and password; you have one more attempt only", new LoginDialogSettings
                {
                    UsernamePlaceholder = "Username",
                    NegativeButtonVisibility = System.Windows.Visibility.Visible,
                    RememberCheckBoxVisibility = System.Windows.Visibility.Visible,
                    AffirmativeButtonText = "Login",
                    AnimateShow = true,
                    AnimateHide = true,
                    EnablePasswordPreview = true,
                    ColorScheme = window.MetroDialogOptions.ColorScheme
                });

                if (string.IsNullOrEmpty(result?.Username))
                    return false; // user cancelled login

                // The callback receives the password before the state's token is replaced.
                onPassword(result.Password);
                state.SetToken(result.Password);

                if (state.TestProduct() == null)
                    return true;
                else
                {
                    // Awaiting the message keeps the false result back until the user dismisses
                    // the dialog.
                    await window.ShowMessageAsync($"Oracle", $"Invalid username/password.");
                    return false;
                }

            }
            while (false);
        }

        /// <summary>
        /// Same single pass as OracleLoginOneAttempt, but the dialog opens with a prefilled
        /// username.
        /// </summary>
        internal static async Task<bool> RepliconLoginOneAttempt(UtilsAlgoState state, MahApps.Metro.Controls.MetroWindow window, Action<string> onPassword)
        {
            do
            {
                var result = await window.ShowLoginAsync("Replicon", $"Do you want to login to replicon? This is will prompt the username and password from the replicon rovider credentials to be used; you have one more attempt only", new LoginDialogSettings
                {
                    UsernamePlaceholder = "Username",
                    InitialUsername = "user@company.example",
                    NegativeButtonVisibility = System.Windows.Visibility.Visible,
                    RememberCheckBoxVisibility = System.Windows.Visibility.Visible,
                    AffirmativeButtonText = "Login",
                    AnimateShow = true,
                    AnimateHide = true,
                    EnablePasswordPreview = true,
                    ColorScheme = window.MetroDialogOptions.ColorScheme
                });

                // Unlike the Oracle version, only a null result cancels; an empty username still
                // sets the token and runs the check.
                if (result == null)
                    return false; // user cancelled login

                onPassword(result.Password);
                state.SetToken(result.Password);

                // As in OracleLoginOneAttempt, success means no value has been set through
                // DestroyProduct.
                if (state.TestProduct() == null)
                    return true;
                else
                {
                    await window.ShowMessageAsync($"Replicon", $"Invalid internal credentials.");
                    return false;
                }

            }
            while (false);
        }
    }
}
