/*
 * Builds editable row view models from sequence.Rows, recreating the whole list whenever the rows
 * change. Each row view model receives the sequence, so its commands can act through the
 * sequence's selected-row actions.
 */
using System.Collections.ObjectModel;
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public class SequenceRowsVM : VMBaseCore
	{
		ISequence sequence;
		ISequencer2 sequencer;

		public SequenceRowsVM(ISequence sequence, ISequencer2 sequencer)
		{
			this.sequence = sequence;
			this.sequencer = sequencer;

			Rows = new ObservableCollection<SequenceRowVM>();

			AddListen(sequence.Rows, UpdateRows, true);
			AddFireChange(sequencer.AllowScripting, new string[] {nameof(ShowScripting)});
		}

		private void UpdateRows()
		{
			Rows.Clear();
			int i = 0;
			// A full rebuild, rather than an in-place update, makes row numbers follow the new
			// order after a row is moved or deleted.
			foreach(ISequenceRow row in sequence.Rows)
			{
				Rows.Add(new SequenceRowVM(row, sequence, ++i));
			}
		}

		/// <summary>
		/// Returns the sequencer's handler itself, so writes go straight to the sequencer.
		/// </summary>
		public ISetableSmartHandler<bool> ShowScripting => sequencer.AllowScripting;
		public ISequence Sequence => sequence;
		public ObservableCollection<SequenceRowVM> Rows {get; set; }
	}
}
