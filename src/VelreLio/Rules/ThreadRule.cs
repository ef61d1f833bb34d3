namespace VelreLio.Rules;

using System;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// A named worker thread that runs an async body. CallBack receives the exception the body ended
/// with, or null when it ended normally; Stop asks the body to end through its token.
/// </summary>
internal class ThreadRule
{
	private readonly Thread thread;
	private readonly Func<CancellationToken, Task> body;
	private readonly CancellationTokenSource canceler = new();

	internal event Action<Exception> CallBack;

	internal bool IsActive => thread.IsAlive;

	internal ThreadRule(string name, Func<CancellationToken, Task> body)
	{
		this.body = body;
		thread = new Thread(Run) { Name = name, IsBackground = true };
	}

	internal void Start() => thread.Start();

	internal void Stop() => canceler.Cancel();

	private void Run()
	{
		Exception error = null;
		try
		{
			body(canceler.Token).GetAwaiter().GetResult();
		}
		catch (Exception ex)
		{
			error = ex;
		}
		CallBack?.Invoke(error);
	}
}
