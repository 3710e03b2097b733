/*
 * Tracks one command at a time, run on a new thread, and reports its state by polling. The timing
 * helper calls Cycle repeatedly; Cycle copies the worker's progress and finished flag into the
 * info object, then updates IsRunning and Progress and raises their events. When the worker has
 * finished, the next poll drops the store and calls Complete, which in the generic form passes the
 * command's result to onComplete. Starting a new command cancels the old one first. Shutdown
 * cancels and unregisters Cycle from the timing helper.
 */
using System;
using System.Threading;

namespace Ixsalin.Core
{
	public class ProgressThread : IProgressInfo
	{
		bool isRunning;

		double progress;

		IProgressThreadStore store;

		ITimingHelper timing;

		public ProgressThread(ITimingHelper timing, string name)
		{
			this.timing = timing;
			isRunning = false;
			progress = 0.0;
			timing.AddRepeat(Cycle, name);
		}

		public void Shutdown()
		{
			// Cancelling only sets a flag that the command can read; the worker thread keeps
			// running until the command returns.
			CancelCurrent();
			timing.Remove(Cycle);
		}

		void Cycle()
		{
			if (store == null)
				return;

			store.Cycle();
			AssertValues();
		}

		public void CancelCurrent()
		{
			if (store != null)
				store.Cancel();
		}

		public void SetCommand(IProgressThreadCommand command)
		{
			CancelCurrent();
			// The replaced store's Complete is never called, because store now refers to the new
			// one.
			store = new ProgressThreadStore(command);
			// A fresh info is not yet finished, so this sets IsRunning true and Progress back to
			// zero.
			AssertValues();
		}

		public void SetCommand<T>(IProgressThreadCommand<T> command, StandardHandler<T> onComplete)
		{
			CancelCurrent();
			store = new ProgressThreadStore<T>(command, onComplete);
			AssertValues();
		}

		void AssertValues()
		{
			var tempStore = store;

			if (tempStore == null)
			{
				SetIsRunning(false);
				return;
			}

			var tempInfo = tempStore.Info;

			if (tempInfo == null)
			{
				SetIsRunning(false);
				return;
			}
			
			// A command that throws still calls SetFinished, so it stops "running" and Complete
			// is called.
			SetIsRunning(!tempInfo.IsFinished);

			try
			{
				if (isRunning)
					SetProgress(tempInfo.Progress);
				else
				{
					// The store is dropped before Complete runs on the polling thread, so it runs
					// only once.
					Interlocked.CompareExchange(ref store, null, tempStore);
					tempStore.Complete();
				}
			}
			catch (Exception ex)
			{
				CrashReporter.WriteException("ProgressThread-Cycle-2", ex);
			}
		}

		public event SimpleHandler IsRunningChanged;

		void SetIsRunning(bool value)
		{
			Tools.UpdateStruct(ref isRunning, value, IsRunningChanged);
		}

		public event SimpleHandler ProgressChanged;

		void SetProgress(double value)
		{
			Tools.UpdateStruct(ref progress, value, ProgressChanged);
		}

		public bool IsRunning { get { return isRunning; } }

		public double Progress { get { return progress; } }

		class ProgressThreadStoreBase
		{
			protected ProgressThreadInfo info;

			public void Cycle()
			{
				info.Cycle();
			}

			public void Cancel()
			{
				info.Cancel();
			}

			public ProgressThreadInfo Info { get { return info; } }
		}

		class ProgressThreadStore : ProgressThreadStoreBase, IProgressThreadStore
		{
			IProgressThreadCommand command;

			public ProgressThreadStore(IProgressThreadCommand command)
			{
				this.command = command;
				info = new ProgressThreadInfo();
				// The thread starts only after info is assigned, since Run writes to it. As a
				// default foreground thread, it keeps the process alive until the command returns.
				new Thread(Run).Start();
			}

			public void Run()
			{
				try
				{
					command.Run(info);
					info.SetFinished();
				}
				catch (Exception ex)
				{
					CrashReporter.WriteException("ProgressThread", ex);
					info.SetFinished();
				}
			}

			public void Complete()
			{
			}
		}

		class ProgressThreadStore<T> : ProgressThreadStoreBase, IProgressThreadStore
		{
			IProgressThreadCommand<T> command;

			StandardHandler<T> onComplete;

			T result;

			public ProgressThreadStore(IProgressThreadCommand<T> command, StandardHandler<T> onComplete)
			{
				this.command = command;
				this.onComplete = onComplete;
				info = new ProgressThreadInfo();
				new Thread(Run).Start();
			}

			public void Run()
			{
				try
				{
					// If Run throws, result stays default(T), and onComplete still receives that
					// value.
					result = command.Run(info);
					info.SetFinished();
				}
				catch (Exception ex)
				{
					CrashReporter.WriteException("ProgressThread", ex);
					info.SetFinished();
				}
			}

			public void Complete()
			{
				onComplete(result);
			}
		}

		interface IProgressThreadStore
		{
			void Cancel();

			void Cycle();

			void Complete();

			ProgressThreadInfo Info { get; }
		}
	}
}
