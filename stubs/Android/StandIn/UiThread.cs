// Stand-in for the phone's main thread and its message queue (Android's main Looper): posted work
// runs one piece at a time, in order of the time it is due.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;
using Android.OS;

namespace Android.StandIn
{
	internal static class UiThread
	{
		private sealed class Message
		{
			public long Due;
			public Action Run;
		}

		private static readonly object _gate = new object();
		private static readonly List<Message> _queue = new List<Message>();
		private static Thread _thread;
		private static bool _running;
		private static long _lastFinished;

		public static bool IsCurrent => Thread.CurrentThread == _thread;

		/// <summary>
		/// Queues work to run on the UI thread after the given delay.
		/// </summary>
		public static void Post(Action run, long delayMillis = 0)
		{
			lock (_gate)
			{
				if (_thread == null)
				{
					_thread = new Thread(Loop) { IsBackground = true, Name = "main" };
					_thread.Start();
				}

				Message message = new Message { Due = SystemClock.UptimeMillis() + Math.Max(0, delayMillis), Run = run };
				int index = _queue.FindIndex(queued => queued.Due > message.Due);
				_queue.Insert(index < 0 ? _queue.Count : index, message);
				Monitor.PulseAll(_gate);
			}
		}

		/// <summary>
		/// Runs the work on the UI thread and waits for it; an exception it throws is thrown here.
		/// </summary>
		public static void Run(Action action)
		{
			if (IsCurrent)
			{
				action();
				return;
			}

			ExceptionDispatchInfo error = null;
			using (ManualResetEventSlim done = new ManualResetEventSlim())
			{
				Post(() =>
				{
					try
					{
						action();
					}
					catch (Exception ex)
					{
						error = ExceptionDispatchInfo.Capture(ex);
					}
					finally
					{
						done.Set();
					}
				});
				done.Wait();
			}
			error?.Throw();
		}

		/// <summary>
		/// Waits until nothing is due or running on the UI thread and none of the pool's work is
		/// waiting, and that has lasted quietMillis. False when timeoutMillis passes first.
		/// </summary>
		public static bool WaitIdle(int quietMillis, int timeoutMillis)
		{
			if (IsCurrent)
				throw new InvalidOperationException("WaitIdle on the UI thread would wait for itself");

			long deadline = SystemClock.UptimeMillis() + timeoutMillis;
			lock (_gate)
			{
				while (true)
				{
					long now = SystemClock.UptimeMillis();
					bool busy = _running || ThreadPool.PendingWorkItemCount > 0 || (_queue.Count > 0 && _queue[0].Due <= now + quietMillis);
					if (busy)
						_lastFinished = Math.Max(_lastFinished, now);
					else if (now - _lastFinished >= quietMillis)
						return true;
					if (now >= deadline)
						return false;
					Monitor.Wait(_gate, 20);
				}
			}
		}

		private static void Loop()
		{
			while (true)
			{
				Message message;
				lock (_gate)
				{
					while (true)
					{
						long now = SystemClock.UptimeMillis();
						if (_queue.Count > 0 && _queue[0].Due <= now)
							break;
						Monitor.Wait(_gate, _queue.Count > 0 ? (int)Math.Min(_queue[0].Due - now, int.MaxValue) : Timeout.Infinite);
					}
					message = _queue[0];
					_queue.RemoveAt(0);
					_running = true;
				}

				try
				{
					message.Run();
				}
				catch (Exception ex)
				{
					Phone.ReportCrash(ex);
				}

				lock (_gate)
				{
					_running = false;
					_lastFinished = SystemClock.UptimeMillis();
					Monitor.PulseAll(_gate);
				}
			}
		}
	}
}
