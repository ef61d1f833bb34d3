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
        /// Throws InvalidCastException when the host is not a MetroWindow, and returns null when
        /// the control is in no window.
        /// </summary>
        internal static MetroWindow AssetReponse(this UserControl setup) => (MetroWindow)Window.GetWindow(setup);
        /// <summary>
        /// Returns null instead of throwing when the host is not a MetroWindow.
        /// </summary>
        internal static MetroWindow LogoutReponse(this UserControl setup) => Window.GetWindow(setup) as MetroWindow;

        internal static MetroWindow RevertReponse(this Window setup) => (MetroWindow)setup.Owner;
        internal static MetroWindow SelectModel(this Window window) => window as MetroWindow;
    }
}
