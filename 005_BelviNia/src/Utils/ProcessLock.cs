using System;
using System.Threading;

namespace BelviNia.Utils
{
	/// <summary>
	/// A lock to ensure that only one thread can run 
	/// across all workers on a system as the same time
	/// </summary>
	public class ProcessLock : IDisposable
	{
		private static TimeSpan DefaultTimout { get; } = TimeSpan.FromMinutes(2);

		private Mutex _mutex;
		private readonly bool _acquired;

		public ProcessLock(string id)
		{
			// A named mutex is visible to every process on the machine, so the same id serializes
			// work across processes.
			_mutex = new Mutex(false, id);
			try
			{
				// Waits at most two minutes; on timeout the lock is not held, construction still
				// succeeds, and Dispose skips the release.
				_acquired = _mutex.WaitOne(DefaultTimout);
			}
			catch (AbandonedMutexException)
			{
				// abandoned by another application, proceed like normal
				_acquired = true;
			}
		}

		public void Dispose()
		{
			if (_acquired)
			{
				_mutex.ReleaseMutex();
			}
			_mutex.Dispose();
			_mutex = null;
		}
	}
}
