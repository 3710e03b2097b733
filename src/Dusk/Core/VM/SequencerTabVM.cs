using Ixsalin.Core;
using Ixsalin.Image;
using System;

namespace Dusk.Core.VM
{
    /// <summary>
    /// Class to implement tab on dusk main window
    /// for the paramters or settings to change via
    /// the sequencer
    /// </summary>
    public class SequencerTabVM : VMBaseCore
    {
        ISmartHandler<bool> sequencerIsRunning;
        SmartHandler<bool> sequencerNotRunning;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="manager">The sequence manager to use</param>
        /// <param name="sequencer">The sequencer to use</param>
        public SequencerTabVM(ISequenceManager manager, ISequencer2 sequencer)
            : base(null)
        {
            // All five sequence view models share one sequence and one sequencer, so an edit in
            // one of them shows up in all.
            SequenceRowsVM = new SequenceRowsVM(manager.Sequence, sequencer);
            SequenceRowsROVM = new SequenceRowsROVM(manager.Sequence, sequencer);
            SequenceManagerVM = new SequenceManagerVM(manager, sequencer);
            SequenceVM = new SequenceVM(manager.Sequence, sequencer);
            SequencerVM = new SequencerVM(sequencer, manager);
            // Rows can be added only while the sequencer is stopped; the listener flips the flag
            // each time the running state changes.
            SmartHandler<bool> canEdit = new SmartHandler<bool>(true);
            this.AddListen(sequencer.Progress.IsRunning, (b) =>
                {
                    canEdit.Value = !b;
                });
            AddRow = new SmartAction(manager.Sequence.AddRow.Perform, canEdit);
            sequencerIsRunning = sequencer.Progress.IsRunning;

            AddFireChange(sequencer.Progress.IsRunning, () => SequencerIsRunning);
            // The flag starts as the inverse of the current running state, so it is right before
            // the first change comes in. The listener then keeps it inverted, and the fire change
            // tells the view.
            sequencerNotRunning = new SmartHandler<bool>(!sequencer.Progress.IsRunning.Value);
            AddListen(sequencer.Progress.IsRunning, () =>
                {
                    sequencerNotRunning.Value = !sequencer.Progress.IsRunning.Value;
                });
            AddFireChange(sequencer.Progress.IsRunning, () => SequencerNotRunning);
        }

        #region Binding properties

        /// <summary>
        /// Gets a flag showing whether the sequencer is not currently running
        /// </summary>
        public bool SequencerNotRunning
        {
            get { return sequencerNotRunning.Value; }
        }

        /// <summary>
        /// Gets a flag showing whether the sequencer is currently running
        /// </summary>
        public bool SequencerIsRunning
        {
            get { return sequencerIsRunning.Value; }
        }

        /// <summary>
        /// Gets the sequence rows view model
        /// </summary>
        public SequenceRowsVM SequenceRowsVM { get; }

        /// <summary>
        /// Gets the sequence rows read only view model
        /// </summary>
        public SequenceRowsROVM SequenceRowsROVM { get; }

        /// <summary>
        /// Gets the sequence manager view model
        /// </summary>
        public SequenceManagerVM SequenceManagerVM { get; }

        /// <summary>
        /// Gets the sequencer view model
        /// </summary>
        public SequenceVM SequenceVM { get; }

        /// <summary>
        /// Gets the sequencer view model
        /// </summary>
        public SequencerVM SequencerVM { get; }

        /// <summary>
        /// Gets a flag showing whether row can be added to the sequence
        /// </summary>
        public ISmartAction AddRow { get; }

        #endregion
    }
}
