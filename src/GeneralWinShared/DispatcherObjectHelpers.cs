using System;
using System.Runtime.ExceptionServices;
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
            dispObject.Dispatcher.InvokeAndRethrow(action, priority);
        }

        public static T InvokeFuncAndRethrow<T>(this DispatcherObject dispObject, Func<T> func, DispatcherPriority? priority = null)
        {
            return dispObject.Dispatcher.InvokeFuncAndRethrow(func, priority);
        }

        public static void SafeInvoke(this DispatcherObject dispObject, Action action, DispatcherPriority? priority = null)
        {
            dispObject.Dispatcher.SafeInvoke(action, priority);
        }
    }

    /// <summary>
    /// Same operations as DispatcherObjectHelpers, taking the Dispatcher itself.
    /// </summary>
    public static class DispatcherHelpers
    {
        /// <summary>
        /// The exception is caught on the dispatcher's thread, before the dispatcher's unhandled
        /// exception handlers can mark it handled, and thrown again on the caller's thread.
        /// </summary>
        public static void InvokeAndRethrow(this Dispatcher dispatcher, Action action, DispatcherPriority? priority = null)
        {
            dispatcher.InvokeFuncAndRethrow<object?>(() =>
            {
                action();
                return null;
            }, priority);
        }

        /// <summary>
        /// Runs the action at once on the dispatcher's own thread, through Invoke from any other
        /// thread, and not at all once the dispatcher is shutting down.
        /// </summary>
        public static void SafeInvoke(this Dispatcher dispatcher, Action action, DispatcherPriority? priority = null)
        {
            if (dispatcher.HasShutdownStarted)
                return;
            if (dispatcher.CheckAccess())
                action();
            else if (priority is DispatcherPriority chosen)
                dispatcher.Invoke(action, chosen);
            else
                dispatcher.Invoke(action);
        }

        public static T InvokeFuncAndRethrow<T>(this Dispatcher dispatcher, Func<T> func, DispatcherPriority? priority = null)
        {
            T result = default!;
            ExceptionDispatchInfo? error = null;
            Action call = () =>
            {
                try
                {
                    result = func();
                }
                catch (Exception ex)
                {
                    error = ExceptionDispatchInfo.Capture(ex);
                }
            };
            if (priority is DispatcherPriority chosen)
                dispatcher.Invoke(call, chosen);
            else
                dispatcher.Invoke(call);
            error?.Throw();
            return result;
        }
    }
}
