using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface ISequencer
    {
        ISmartToggle ToggleSequencer { get; }

        ISmartHandler<SequencerState> State { get; }

        ISmartHandler<int> CurrentRepeat { get; }

        ISmartHandler<int> CurrentRowNumber { get; }

        ISmartHandler<SequenceRowState> RowState { get; }

        ISetableSmartHandler<bool> AllowScripting { get; }
    }
}
