namespace Ixsalin.Core
{
	/// <summary>
	/// The progress of a task: running or not, and how far it has got in percent.
	/// </summary>
	public class Progress : IProgress
	{
		private readonly SmartHandler<bool> isRunning = new SmartHandler<bool>(false);
		private readonly SmartHandler<double> progressPercent = new SmartHandler<double>(0.0);

		public void Start(double percent = 0.0)
		{
			progressPercent.Value = percent;
			isRunning.Value = true;
		}

		public void UpdatePercent(double percent)
		{
			progressPercent.Value = percent;
		}

		/// <summary>
		/// Done i of n; nothing done when n is zero.
		/// </summary>
		public void UpdatePercent(int i, int n)
		{
			UpdatePercent(n == 0 ? 0.0 : 100.0 * i / n);
		}

		public void Complete()
		{
			progressPercent.Value = 100.0;
			isRunning.Value = false;
		}

		public void Cancel()
		{
			isRunning.Value = false;
		}

		public ISmartHandler<bool> IsRunning { get { return isRunning; } }

		public ISmartHandler<double> ProgressPercent { get { return progressPercent; } }
	}

	/// <summary>
	/// Shows either another task's progress, once set, or its own.
	/// </summary>
	public class ProgressHolder : IProgress
	{
		private readonly Progress own = new Progress();
		private readonly SmartHandlerHolder<bool> isRunning = new SmartHandlerHolder<bool>(false);
		private readonly SmartHandlerHolder<double> progressPercent = new SmartHandlerHolder<double>(0.0);

		public ProgressHolder()
		{
			Clear();
		}

		public void Set(IProgress progress)
		{
			isRunning.SetHandler(progress.IsRunning);
			progressPercent.SetHandler(progress.ProgressPercent);
		}

		public void Clear()
		{
			Set(own);
		}

		public void Start()
		{
			own.Start();
		}

		public void UpdatePercent(double percent)
		{
			own.UpdatePercent(percent);
		}

		public void UpdatePercent(int i, int n)
		{
			own.UpdatePercent(i, n);
		}

		public void Complete()
		{
			own.Complete();
		}

		public void Cancel()
		{
			own.Cancel();
		}

		public ISmartHandler<bool> IsRunning { get { return isRunning; } }

		public ISmartHandler<double> ProgressPercent { get { return progressPercent; } }
	}
}
