using System;
using System.Windows;
using System.Windows.Threading;

namespace GeneralWinShared
{
    public static class DispatcherObjectHelpers
    {
        /// <summary>
        /// Priority is optional. Null means the caller chose none.
        /// </summary>
        public static void InvokeAndRethrow(this DispatcherObject dispObject, Action action, DispatcherPriority? priority = null)
        {
        }

        public static T InvokeFuncAndRethrow<T>(this DispatcherObject dispObject, Func<T> func, DispatcherPriority? priority = null)
        {
            return default!;
        }

        public static void SafeInvoke(this DispatcherObject dispObject, Action action, DispatcherPriority? priority = null)
        {
        }
    }

    /// <summary>
    /// Same operations as DispatcherObjectHelpers, taking the Dispatcher itself.
    /// </summary>
    public static class DispatcherHelpers
    {
        public static void InvokeAndRethrow(this Dispatcher dispatcher, Action action, DispatcherPriority? priority = null)
        {
        }

        public static void SafeInvoke(this Dispatcher dispatcher, Action action, DispatcherPriority? priority = null)
        {
        }

        public static T InvokeFuncAndRethrow<T>(this Dispatcher dispatcher, Func<T> func, DispatcherPriority? priority = null)
        {
            return default!;
        }
    }
}
