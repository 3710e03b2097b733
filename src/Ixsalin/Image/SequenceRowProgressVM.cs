/*
 * Read-only display row for a running sequence step. The step's settings are copied into plain
 * properties once, at construction, so later changes to the row are not reflected. Progress, the
 * progress string and status stay live through change notifications forwarded from the row's
 * progress and status handlers.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public class SequenceRowProgressVM : VMBaseCore
	{
		ISmartHandler<SequencerRowProgressStatus> status;
		IProgress progress;

		ISequenceRowProgress row;

		public SequenceRowProgressVM(ISequenceRowProgress row, int rowNumber)
		{
			this.row = row;

			RowNumber = rowNumber;

			// These are snapshots; On has a public setter, but writing it does not reach the
			// underlying row.
			On = row.On;
			Filename = row.Filename;
			ExposureTime = row.ExposureTime;
			Binning = row.Binning;
			FilterWheel = row.FilterWheel;
			Script = row.Script;

			
			progress = row.Progress;
			status = row.Status;

			AddFireChange(progress.ProgressPercent, () => Progress);
			AddFireChange(status, () => Status);

			// ProgressString reads row.I and row.N, which are not listened to directly, so it is
			// refreshed whenever the percentage changes.
			AddFireChange(progress.ProgressPercent, () => ProgressString);
		}

		public int RowNumber { get; private set; }
		public bool On { get; set; }
		public string Filename { get; private set; }
		public TimeSpan ExposureTime { get; private set; }
		public int Binning { get; private set; }
		public int FilterWheel { get; private set; }

		public string Script { get; private set; }

		public string ProgressString => row.I.ToString()+" / "+row.N.ToString();
		/// <summary>
		/// Converts a 0–100 percentage to a 0–1 fraction, for example 45 becomes 0.45.
		/// </summary>
		public double Progress => progress.ProgressPercent.Value/100.0;
		public string Status => status.Value.ToString();
	}
}
