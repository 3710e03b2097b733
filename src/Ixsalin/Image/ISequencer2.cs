using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Runs the current sequence as a state machine, one row repeat at a time.
    /// </summary>
    public interface ISequencer2
    {
        ISmartToggle StartStopToggle { get; }

        ISmartToggle PauseToggle { get; }

        IProgress Progress { get; }

        IArray<ISequenceRowProgress> RowProgress { get; }

        ISetableSmartHandler<bool> AllowScripting { get; }

        IScriptRunner ScriptRunner { get; }

        ISmartHandler<int> IToDo { get; }

        IArray<SequenceRowProgress> ToDoList { get; }

        ISmartHandler<Sequencer2State> CurrentState { get; }
    }
}
