/*
 * Defines the sequencer's observable surface: start, pause and stop actions, plus read-only
 * handlers for run state, current row, row state and repeat count, and the image save directory.
 */
using Ixsalin.Core;
using Ixsalin.Image;

namespace Dusk.Model.Sequencing
{
    /// <summary>
    /// Values are fixed explicitly from zero, so stored or cast integers keep their meaning if
    /// members are reordered.
    /// </summary>
    public enum DuskSequencerState
    {
        Idle = 0,

        Running = 1,

        Paused = 2,

        Cancelled = 3
    }

    public interface IDuskSequencer
    {
        ISmartHandler<int> CurrentRowNumber { get; }

        ISmartAction StartCommand { get; }

        ISmartAction PauseCommand { get; }

        ISmartAction StopCommand { get; }

        /// <summary>
        /// State uses the SequencerState type from Ixsalin.Image, not DuskSequencerState.
        /// </summary>
        ISmartHandler<Ixsalin.Image.SequencerState> State { get; }

        ISmartHandler<SequenceRowState> RowState { get; }

        ISmartHandler<int> CurrentRepeat { get; }

        IIxsalinDirectory ImageSaveLocation { get; }
    }
}
