/*
 * Keeps each status field twice: a pt_ copy written by the worker and a copy read by pollers.
 * Cycle moves the worker's values across, so IsFinished and Progress change only when Cycle runs.
 * Once finished, Progress reads 100 whatever percent was last reported.
 */
using System;
using System.Threading;

namespace Ixsalin.Core
{
	public class ProgressThreadInfo : IProgressThreadInfo
	{
		double progress;
		double pt_Progress;

		bool hasFinished;
		bool pt_hasFinished;

		bool hasBeenCancelled;

		public ProgressThreadInfo()
		{
			progress = 0.0;
			pt_Progress = 0.0;

			hasFinished = false;
			pt_hasFinished = false;

			hasBeenCancelled = false;
		}

		public void Cycle()
		{
			hasFinished = pt_hasFinished;

			if (hasFinished)
			{
				progress = 100.0;
				return;
			}

			Interlocked.Exchange(ref progress, pt_Progress);
		}

		public void Cancel()
		{
			// The worker reads this through HasBeenCancelled directly, without waiting for Cycle.
			hasBeenCancelled = true;
		}

		public void SetProgress(double percent)
		{
			pt_Progress = percent;
		}

		public void SetFinished()
		{
			pt_hasFinished = true;
		}

		public bool HasBeenCancelled { get { return hasBeenCancelled; } }

		public bool IsFinished { get { return hasFinished; } }

		public double Progress { get { return progress; } }
	}
}
