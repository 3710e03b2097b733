/*
 * Builds a read-only list of progress row view models from sequencer.RowProgress, discarding and
 * recreating the whole list each time that collection changes.
 */
using System.Collections.ObjectModel;
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public class SequenceRowsROVM : VMBaseCore
	{
		ISequence sequence;
		ISequencer2 sequencer;

		public SequenceRowsROVM(ISequence sequence, ISequencer2 sequencer)
		{
			this.sequence = sequence;
			this.sequencer = sequencer;

			Rows = new ObservableCollection<SequenceRowProgressVM>();

			AddListen(sequencer.RowProgress, UpdateRows, false);
			AddFireChange(sequencer.AllowScripting, new string[] {"ShowScripting"});
		}

		private void UpdateRows()
		{
			Rows.Clear();
			int i = 0;
			foreach(ISequenceRowProgress row in sequencer.RowProgress)
			{
				// The prefix increment numbers rows from 1, so the first progress row shows 1.
				Rows.Add(new SequenceRowProgressVM(row, ++i));
			}
		}

		public ObservableCollection<SequenceRowProgressVM> Rows {get; set; }
		public ISequencer2 Sequencer => sequencer;
	}
}
