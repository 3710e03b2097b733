/*
 * Tracks progress for one sequence row across its n repeats. A repeating timer cycle recomputes
 * the percent from the camera's exposure and download progress while the row is Running. StartRow
 * and EndRow move the status between Waiting, Running and Finished, and a row that is off stays
 * Off and ignores both calls.
 */
using System;

using Ixsalin.Core;

namespace Ixsalin.Image
{
	public class SequenceRowProgress : BaseTimeListener, ISequenceRowProgress
	{
		public SequenceRowProgress (
			ISequenceRow row, int rowNumber, int n, ITimingHelper timing, ICamera2 camera
		) : base (timing)
		{
			this.n = n;
			this.row = row;
			this.RowNumber = rowNumber;
			this.i = 0;

			this.progress = new Progress ();
			if (this.On)
				this.progress.Start (0);

			this.status = new SmartHandler<SequencerRowProgressStatus> (
				this.On ? SequencerRowProgressStatus.Waiting : SequencerRowProgressStatus.Off
			);

			this.camera = camera;

			// Add Cycle
			AddRepeat (Cycle, "SequenceRowProgressCycle");
		}

		private readonly int n;
		private readonly ISequenceRow row;

		private int i;
		private Progress progress;
		private SmartHandler<SequencerRowProgressStatus> status;
		private ICamera2 camera;

		private void Cycle ()
		{
			if (this.status.Value == SequencerRowProgressStatus.Off)
				this.progress.UpdatePercent (0);

			if (this.status.Value == SequencerRowProgressStatus.Running)
				this.UpdateProgress ();
		}

		private void UpdateProgress ()
		{
			switch (this.camera.Status.Value)
			{
				case CameraStatus.TakingImage:
					// Each repeat spans 100/n percent, with exposure filling its first half and
					// download its second: n = 4, i = 1, exposure at 50% gives 50*0.5/4 + 25 =
					// 31.25; download at 50% gives (50+25)/4 + 25 = 43.75.
					this.progress.UpdatePercent (
						((this.camera.ExposurePercent () * 0.5) / this.n) + 
						(100 * (((double) this.i) / ((double) this.n))));
					break;
				case CameraStatus.DownloadingImage:
					this.progress.UpdatePercent (
						((50 + (this.camera.DownloadPercent.Value * 0.5)) / this.n) +
						(100 * (((double) this.i) / ((double) this.n))));
					break;
			}
			DebugReporter.WriteMessage ($"Progress: {this.progress.ProgressPercent.Value}%");
			DebugReporter.WriteMessage ($"Progress: {this.camera.ExposurePercent()}%");
		}
			
		public bool StartRow ()
		{
			if (!this.On)
				return false;

			this.status.Value = SequencerRowProgressStatus.Running;
			return true;
		}

		public void EndRow ()
		{
			if (!this.On)
				return;

			// i counts completed repeats; reaching n completes the progress, otherwise the percent
			// steps to i of n, e.g. 1 of 4, and the row waits for its next StartRow.
			this.i++;
			if (this.i == this.n)
			{
				// Completed
				this.progress.Complete ();
				this.status.Value = SequencerRowProgressStatus.Finished;
				return;
			}

			this.progress.UpdatePercent (this.i, this.n);
			this.status.Value = SequencerRowProgressStatus.Waiting;
		}

		public int RowNumber
		{
			get;
			private set;
		}

		public int I
		{
			get { return this.i; }
		}

		public int N
		{
			get { return this.n; }
		}

		public bool On
		{
			get { return this.row.On.Value; }
		}

		public string Filename
		{
			get { return this.row.Filename.Value; }
		}

		public TimeSpan ExposureTime
		{
			// Unwraps two levels of the row's handlers on every read, so edits to the row after
			// construction show here.
			get { return this.row.ExposureTime.Value.Value; }
		}

		public int Binning
		{
			get { return this.row.Binning.Value.Value; }
		}

		public int FilterWheel
		{
			get { return this.row.FilterWheel.Value.Value; }
		}

		public string Script
		{
			get { return this.row.Script.Value; }
		}

		public IProgress Progress
		{
			get { return this.progress; }
		}

		public ISmartHandler<SequencerRowProgressStatus> Status
		{
			get { return this.status; }
		}
	}
}
