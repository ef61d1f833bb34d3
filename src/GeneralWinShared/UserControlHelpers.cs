/*
 * Finds the window that hosts a user control, giving null or an error when there is none.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics.CodeAnalysis;

namespace GeneralWinShared
{
    public static class UserControlHelpers
    {
        public static Window? TryGetWindow(this UserControl control)
        {
            return Window.GetWindow(control);
        }

        public static Window GetWindowOrFail(this UserControl control)
        {
            // Window.GetWindow gives null when no window holds the control, which becomes an
            // InvalidOperationException.
            return control.TryGetWindow() ?? throw new InvalidOperationException($"No window holds the control {control.Name}.");
        }
    }
}
