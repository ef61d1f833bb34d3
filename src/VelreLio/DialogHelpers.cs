using System.Threading.Tasks;
using System.Windows;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using RalneVex.Maps;
using VelreLio.Shared;

namespace VelreLio
{
    /// <summary>
    /// The message and confirmation dialogs that the controls and windows show over the window that
    /// holds them, which must be a MetroWindow.
    /// </summary>
    internal static class DialogHelpers
    {
        internal static Task<MessageBoxResult> ShowMessageAsync(this FrameworkElement element, string title, string message)
            => Adapter.ShowAsync(Window.GetWindow(element), title, message, SetterAnnotationMapping.Ok);

        /// <summary>
        /// Yes for the affirmative button, No for the other.
        /// </summary>
        internal static async Task<MessageBoxResult> ShowConfirmMessage(this FrameworkElement element, string title, string message, string affirmative = "Yes", string negative = "No")
            => await ((MetroWindow)Window.GetWindow(element)).ShowMessageAsync(title, message, MessageDialogStyle.AffirmativeAndNegative,
                new MetroDialogSettings { AffirmativeButtonText = affirmative, NegativeButtonText = negative }) == MessageDialogResult.Affirmative
                ? MessageBoxResult.Yes
                : MessageBoxResult.No;
    }
}
