/*
 * Settable state and repeat-count handlers for a sequence row's progress.
 */
using Ixsalin.Core;

namespace Dusk.Model.Sequencing
{
    public interface ISequenceRowProgress
    {
        ISetableSmartHandler<SequenceRowState> State { get; }

        ISetableSmartHandler<int> CurrentRepeat { get; }
    }
}
