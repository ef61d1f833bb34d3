/*
 * Shared UI helpers: a process-wide cancellation token, error dialogs that attach to an owning
 * window when one can be found and otherwise fall back to an unowned DXMessageBox, and two
 * wrappers that run work through InitializerSpecificationResolver.ExecStageAsync and show any
 * failure. Each dialog formats ex.Message into a text from InterruptDatabase, takes its caption
 * from another call, and shows an OK button with the Error icon.
 */
using System;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Core;
using GeneralShared;
using VelreLio.Resolver;
using Exception = System.Exception;

namespace VelreLio.States;

internal static class Iterator
{
    /// <summary>
    /// One source for the whole process; a CancellationTokenSource cannot be reset, so after
    /// CancelShared every token from SharedToken, earlier or later, is cancelled.
    /// </summary>
    private static readonly CancellationTokenSource _cancellationSource = new();

    internal static CancellationToken SharedToken() => _cancellationSource.Token;
    /// <summary>
    /// Returns true on every call without reading any state.
    /// </summary>
    internal static bool CloneProduct() => true;

    /// <summary>
    /// Cancels the shared token that SharedToken hands out.
    /// </summary>
    internal static void CancelShared()
    {
        _cancellationSource.Cancel();
    }
    internal static void ShowError(System.Exception ex, System.Windows.Window owner = null)
    {
        if (owner is not null)
            DXMessageBox.Show(owner, string.Format(VelreLio.Factories.AccountIteratorFactory.InterruptDatabase(0x624A0FC7 ^ 0x7F061DD5), ex.Message), 
                VelreLio.Factories.AccountIteratorFactory.InterruptDatabase(0x7E578FD1 ^ 0x7E57AEC0), MessageBoxButton.OK, MessageBoxImage.Error);
        else
            DXMessageBox.Show(string.Format(VelreLio.Factories.AccountIteratorFactory.InterruptDatabase(0x75E1AFED ^ 0x759E8856), ex.Message), 
                VelreLio.Factories.AccountIteratorFactory.InterruptDatabase(0x3E2C6AD3 ^ 0x3EA53B3F), MessageBoxButton.OK, MessageBoxImage.Error);
    }
    /// <summary>
    /// Window.GetWindow yields null when the control is not inside a window, for instance before it
    /// is loaded, and the dialog is then shown without an owner.
    /// </summary>
    internal static void ShowErrorInWindowOf(System.Exception ex, System.Windows.Controls.UserControl control)
    {
        var window = Window.GetWindow(control);
        if (window is null)
            DXMessageBox.Show(string.Format(VelreLio.Factories.AccountIteratorFactory.InterruptDatabase(0x7B5C1E26 ^ 0x250206C0 ^ 0x04289143), ex.Message),
                VelreLio.Factories.AccountIteratorFactory.InterruptDatabase(unchecked((int)(0x56ECA137 ^ 0xF3C01957 ^ 0xBFBE582D))), MessageBoxButton.OK, MessageBoxImage.Error);
        else
            DXMessageBox.Show(window, string.Format(VelreLio.Factories.AccountIteratorFactory.InterruptDatabase(unchecked((int)(0xCB48D8FB ^ 0x90C67F10))), ex.Message),
                VelreLio.Factories.AccountIteratorFactory.InterruptDatabase(0x4BEF16B6 ^ 0x05A62BCD ^ 0x494E6A47), MessageBoxButton.OK, MessageBoxImage.Error);
    }

    internal static async Task ShowErrorAsync(System.Exception ex, System.Windows.Window owner)
    {
        // GetWindow on a Window returns that same window; a null owner skips the lookup and gives
        // an unowned dialog.
        var window = owner is null ? null : Window.GetWindow(owner);
        if (window is null)
            await DXMessageBox.ShowAsync(string.Format(VelreLio.Factories.AccountIteratorFactory.InterruptDatabase(unchecked((int)(0x0FBFFA02 ^ 0xAF52D191))), ex.Message),
                VelreLio.Factories.AccountIteratorFactory.InterruptDatabase(unchecked((int)(0xD7E550BB ^ 0x6A75BC36))), MessageBoxButton.OK, MessageBoxImage.Error);
        else
            await DXMessageBox.ShowAsync(window, string.Format(VelreLio.Factories.AccountIteratorFactory.InterruptDatabase(unchecked((int)(0xCF85AB71 ^ 0x38B574DA))), ex.Message),
                VelreLio.Factories.AccountIteratorFactory.InterruptDatabase(unchecked((int)(0x8F8B6029 ^ 0xBE135B45))), MessageBoxButton.OK, MessageBoxImage.Error);
    }

    internal static async Task ShowErrorInWindowOfAsync(System.Exception ex, System.Windows.Controls.UserControl control)
    {
        var window = Window.GetWindow(control);
        if (window is null)
            await DXMessageBox.ShowAsync(string.Format(VelreLio.Factories.AccountIteratorFactory.InterruptDatabase(unchecked((int)(0xCFA82D7A ^ 0x8E295DCB))), ex.Message),
                VelreLio.Factories.AccountIteratorFactory.InterruptDatabase(0x7312597F ^ 0x00E73692), MessageBoxButton.OK, MessageBoxImage.Error);
        else
            await DXMessageBox.ShowAsync(window, string.Format(VelreLio.Factories.AccountIteratorFactory.InterruptDatabase(0x3D00E7D0 ^ 0x67EABE11), ex.Message),
                VelreLio.Factories.AccountIteratorFactory.InterruptDatabase(0x50923115 ^ 0x3B9269EA), MessageBoxButton.OK, MessageBoxImage.Error);

    }

    /// <summary>
    /// Always throws a plain Exception. Messages longer than 100 characters are replaced by the
    /// full ex.ToString text with type and stack trace, and shorter ones by the message alone; the
    /// original is not attached as InnerException.
    /// </summary>
    private static void ThrowWithMessage(System.Exception ex)
    {
        if (ex.Message.Length > 100)
            throw new System.Exception($"{ex}");
        throw new System.Exception($"{ex.Message}");
    }

    /// <summary>
    /// Returns ExecStageAsync's task at once, so the caller still sees its outcome. The
    /// continuation runs only on fault and on the synchronization context current at the call, so
    /// this must be called from a thread that has one, such as the UI thread, or
    /// FromCurrentSynchronizationContext throws.
    /// </summary>
    internal static Task RunAndShowFault(Func<Task> toRun, System.Windows.Controls.UserControl control)
    {
        var task = InitializerSpecificationResolver.ExecStageAsync(toRun);
        _ = task.ContinueWith(x =>
        {
            if (x.Exception is not null)
            {
                // Only the first inner exception is shown and the dialog task is not awaited; if
                // the control is no longer in a window, the owner is null and an unowned dialog
                // appears.
                Iterator.ShowErrorAsync(x.Exception.InnerExceptions[0], Window.GetWindow(control));
                return x.Exception.InnerExceptions[0];
            }
            return null;
        }, CancellationToken.None, TaskContinuationOptions.OnlyOnFaulted, TaskScheduler.FromCurrentSynchronizationContext());
        return task;
    }

    internal static async Task RunAndShowError(Func<Task> toRun, System.Windows.Window owner = null)
    {
        try
        {
            await InitializerSpecificationResolver.ExecStageAsync(toRun);
        }
        catch (System.Exception ex)
        {
            // Catches every exception, cancellation included, and shows only its raw message with
            // no caption; the returned task then completes normally, so callers cannot tell the
            // work failed.
            if (owner is null)
                await DXMessageBox.ShowAsync(ex.Message);
            else
                await DXMessageBox.ShowAsync(owner, ex.Message);
        }
    }
}
