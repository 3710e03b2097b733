/*
 * Adapts the sequencer for a view, passing its toggles through and exposing progress, state and a
 * count string that are re-announced whenever the underlying handlers change.
 */
using System;

using Ixsalin.Core;
using Ixsalin.Image;
using System.Linq.Expressions;

namespace Ixsalin.Image
{
	public class SequencerVM : VMBaseCore
	{
		public SequencerVM (ISequencer2 sequencer, ISequenceManager manager) : base (null)
		{
			this.manager = manager;
			this.sequencer = sequencer;

			ToggleSequencer = sequencer.StartStopToggle;
			TogglePause = sequencer.PauseToggle;

			// Setup Externals
			this.AddFireChange (sequencer.Progress.IsRunning, () => ShowProgress);
			this.AddFireChange (sequencer.Progress.IsRunning, () => PauseVisible);
			this.AddFireChange (sequencer.Progress.ProgressPercent, () => Progress);
			// ProgressString depends on both the index and the list, so a change to either
			// re-announces it.
			this.AddFireChange (sequencer.IToDo, () => ProgressString);
			this.AddFireChange (sequencer.ToDoList, () => ProgressString);
			this.AddFireChange (sequencer.CurrentState, () => CurrentState);

		}

		private ISequenceManager manager;
		private ISequencer2 sequencer;

		public ISmartToggle ToggleSequencer
		{
			get;
			private set;
		}

		public ISmartToggle TogglePause
		{
			get;
			private set;
		}

		public bool PauseVisible => sequencer.Progress.IsRunning.Value;

		public bool ShowProgress => sequencer.Progress.IsRunning.Value;

		public string CurrentState => sequencer.CurrentState.Value.ToString ().RemoveCamelCase ();

		/// <summary>
		/// ProgressPercent is on a 0 to 100 scale and is divided by 100 for the view.
		/// </summary>
		public double Progress => (sequencer.Progress.ProgressPercent.Value / 100);

		/// <summary>
		/// Reads as entries started over total entries, e.g. 3 / 8.
		/// </summary>
		public string ProgressString =>
			sequencer.IToDo?.ToString () + " / " + sequencer.ToDoList.Count.ToString ();
	}
}
