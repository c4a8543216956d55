// Stand-in for the phone platform: the UI thread's dispatcher and its timers.
using System.Collections.Concurrent;

namespace System.Windows.Threading
{
	/// <summary>
	/// Runs posted work one item at a time on the thread that calls Run; it is that thread's
	/// SynchronizationContext, so awaits and WebClient callbacks come back to it.
	/// </summary>
	public class Dispatcher : SynchronizationContext
	{
		readonly BlockingCollection<Action> queue = new();

		public override void Post(SendOrPostCallback d, object state) => queue.Add(() => d(state));

		public void Run(Action<Exception> crashed)
		{
			SetSynchronizationContext(this);
			foreach (var work in queue.GetConsumingEnumerable())
			{
				try { work(); }
				catch (Exception e) { crashed(e); }
			}
		}
	}

	public class DispatcherTimer
	{
		Timer timer;

		public TimeSpan Interval { get; set; }

		public event EventHandler Tick;

		public void Start()
		{
			var ui = SynchronizationContext.Current;
			Timer t = null;
			// A tick already posted when the timer stops is dropped.
			t = timer = new Timer(_ => ui.Post(__ => { if (timer == t) Tick?.Invoke(this, EventArgs.Empty); }, null), null, Interval, Interval);
		}

		public void Stop()
		{
			timer?.Dispose();
			timer = null;
		}
	}
}
