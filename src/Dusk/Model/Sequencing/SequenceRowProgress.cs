/*
 * Holds one sequence row's observable progress: its state, which starts at Idle, and its current
 * repeat count, which starts at zero.
 */
using Ixsalin.Core;

namespace Dusk.Model.Sequencing
{
	public class SequenceRowProgress : BaseSimpleUpdatable, ISequenceRowProgress
	{
		public SequenceRowProgress(ITimingHelper timing)
		{
			State = this.CreateSetableSmartHandler(SequenceRowState.Idle);
			CurrentRepeat = this.CreateSetableSmartHandler(0);
		}

		public ISetableSmartHandler<SequenceRowState> State
		{
			get;
		}

		public ISetableSmartHandler<int> CurrentRepeat
		{
			get;
		}
	}
}
