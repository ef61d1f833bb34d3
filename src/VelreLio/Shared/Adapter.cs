/*
 * Shows message-box-style prompts as MahApps Metro dialogs and turns the dialog's answer back into
 * a WPF MessageBoxResult. A fixed table, keyed by the button set, gives each choice its dialog
 * style, the result for each of the two answers and an optional settings factory.
 * ShowInWindowOfAsync finds the window that hosts a control and hands the call to ShowAsync.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using RalneVex.Maps;
using GeneralShared.Collections;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;

namespace VelreLio.Shared
{
    static class Adapter
    {
        /// <summary>
        /// The table holds three button sets. For YesNo, the factory swaps the default button
        /// captions for Yes and No.
        /// </summary>
        static readonly FixedKeyedList<SetterAnnotationMapping, IssuerModel> s_Choices = new(
            x => x.Button,
            new[]
            {
                new IssuerModel(
                    SetterAnnotationMapping.Ok,
                    MessageBoxButton.OK,
                    MessageDialogStyle.Affirmative,
                    MessageBoxResult.OK,
                    MessageBoxResult.OK,
                    default),
                new IssuerModel(
                    SetterAnnotationMapping.OkCancel,
                    MessageBoxButton.OKCancel,
                    MessageDialogStyle.AffirmativeAndNegative,
                    MessageBoxResult.OK,
                    MessageBoxResult.Cancel,
                    default),
                new IssuerModel(
                    SetterAnnotationMapping.YesNo,
                    MessageBoxButton.YesNo,
                    MessageDialogStyle.AffirmativeAndNegative,
                    MessageBoxResult.Yes,
                    MessageBoxResult.No,
                    () => new MetroDialogSettings
                    {
                        AffirmativeButtonText = "Yes",
                        NegativeButtonText = "No"
                    })
            });

        internal static async Task<MessageBoxResult> ShowAsync(
            Window win,
            string? title,
            string? message,
            SetterAnnotationMapping buttons,
            MessageBoxImage image = default, bool limitedSize = false)
        {
            var model = s_Choices[buttons];
            // The cast throws InvalidCastException unless the window is a MetroWindow.
            var result = await ((MetroWindow)win).ShowMessageAsync(
                title,
                message,
                model.DialogStyle,
                model.SettingsCreator?.Invoke());
            // Any answer other than Affirmative gives the negative result. For example, with Ok
            // both results are OK, so the caller gets OK however the dialog closes.
            return result == MessageDialogResult.Affirmative
                ? model.AffirmativeResult
                : model.NegativeResult;
        }

        internal static Task<MessageBoxResult> ShowInWindowOfAsync(
            UserControl control,
            string? title,
            string? message,
            SetterAnnotationMapping buttons,
            MessageBoxImage image = default)
        {
            return ShowAsync(Window.GetWindow(control), title, message, buttons, image);
        }

        /// <summary>
        /// SettingsCreator builds a fresh settings object for each call. When it is null, no
        /// settings are passed.
        /// </summary>
        private record IssuerModel(
            SetterAnnotationMapping Button,
            MessageBoxButton BoxButton,
            MessageDialogStyle DialogStyle,
            MessageBoxResult AffirmativeResult,
            MessageBoxResult NegativeResult,
            Func<MetroDialogSettings>? SettingsCreator);
    }
}
