/*
 * Extension helpers that return the MahApps MetroWindow hosting a control or owning a window.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using VelreLio.Models;
using VelreLio.Shared;

namespace VelreLio.Consumers
{
    internal static class ModelDecoratorConsumer
    {
        /// <summary>
        /// The hard casts throw InvalidCastException for a window that is not a MetroWindow. The
        /// OrNull and As forms return null instead.
        /// </summary>
        internal static MetroWindow GetMetroWindow(this UserControl control) => (MetroWindow)Window.GetWindow(control);
        internal static MetroWindow GetMetroWindowOrNull(this UserControl control) => Window.GetWindow(control) as MetroWindow;

        internal static MetroWindow OwnerMetroWindow(this Window window) => (MetroWindow)window.Owner;
        internal static MetroWindow AsMetroWindow(this Window window) => window as MetroWindow;
    }
}
