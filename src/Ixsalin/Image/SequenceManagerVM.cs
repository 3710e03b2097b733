/*
 * View model for the list of sequences. It copies the manager's contents into an
 * ObservableCollection whenever the manager changes, passes selection straight through to
 * manager.SelectedSequence, and disables the add and delete commands while the sequencer reports
 * that it is running.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public class SequenceManagerVM : VMBaseCore
	{
		ISequenceManager manager;
		SmartHandler<bool> canEdit;

		public SequenceManagerVM(ISequenceManager manager, ISequencer2 sequencer)
		{
			this.manager = manager;

			Sequences = new ObservableCollection<ISequence>();

			// rebuild the list every time the sequences array changes
			AddListen(manager, UpdateSequences, true);

			// Starts as true, so editing is allowed until the sequencer first reports that it is
			// running.
			canEdit = new SmartHandler<bool>(true);

			// canEdit is the inverse of IsRunning, and both commands below take it as their
			// enabling condition.
			AddListen(sequencer.Progress.IsRunning, (bool b) =>
			{
				canEdit.Value = !b;
			});

			AddFireChange(canEdit, () => CanEdit);

			AddSequence = new SmartAction(OnAdd, canEdit);
			Delete = new SmartAction(OnDelete, canEdit);

			AddFireChange(manager.SelectedSequence, () => SelectedSequence);
		}

		private void UpdateSequences()
		{
			Sequences.Clear();
			foreach(ISequence seq in manager)
			{
				Sequences.Add(seq);
			}

			// Every rebuild selects the last sequence, so a newly added sequence becomes the
			// selection. This also replaces any earlier selection whenever the list changes.
			if (Sequences.Count>0)
				SelectedSequence = Sequences.Last();
		}

		private void OnAdd()
		{
			manager.AddSequence.Perform();
		}

		private void OnDelete()
		{
			manager.DeleteSelectedSequence.Perform();
		}

		public bool CanEdit => canEdit.Value;
		public ObservableCollection<ISequence> Sequences { get; private set; }
		/// <summary>
		/// Has no local backing field; the change notification for this property comes from the
		/// manager's handler through the AddFireChange in the constructor.
		/// </summary>
		public ISequence SelectedSequence
		{
			get
			{
				return manager.SelectedSequence.Value;
			}
			set
			{
				manager.SelectedSequence.Value = value;
			}
		}
		public ISmartAction AddSequence { get; private set; }
		public ISmartAction Delete { get; private set; }
	}
}
