using System.Threading;
using System.Windows;
using System.Windows.Threading;

/// <summary>
/// Polls the application mutex and shuts the GUI down as soon as the mutex
/// already exists.
/// </summary>
internal sealed class SingleInstanceGuard
{
	private static ManualResetEvent _exitEvent = new ManualResetEvent(false);

	public void Start()
	{
		ThreadPool.QueueUserWorkItem(MonitorShutdown);
	}

	public void Stop()
	{
		_exitEvent.Set();
	}

	private void MonitorShutdown(object state)
	{
		do
		{
			// the first instance of the application will create this mutex, the second one will
			// fail to create new instance of the mutex
			bool appniqueCapability = false;
			using (Mutex solelyMe = new Mutex(true, StringTable.Get(-270951144), out appniqueCapability))
			{
				// the mutex already exists - we have to shutdown.
				if (!appniqueCapability)
				{
					// let the gui shutdown if it runs
					if (Application.Current != null && Application.Current.Dispatcher != null)
                    {
						Application.Current.Dispatcher.BeginInvokeShutdown(DispatcherPriority.Send);
					}
					break;
				}
			}
		}
		while (!_exitEvent.WaitOne(100));
	}
}
