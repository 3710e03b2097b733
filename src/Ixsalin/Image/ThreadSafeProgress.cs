using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Progress of work done on a background thread; the values reach listeners through the
    /// timing thread.
    /// </summary>
    public class ThreadSafeProgress : BaseTimeListener, IProgress
    {
        private ISetableSmartHandler<bool> isRunning;
        private ISetableSmartHandler<double> progressPercent;

        public ThreadSafeProgress(ITimingHelper timing)
            : base(timing)
        {
            isRunning = CreateThreadSafeSmartHandler(false);
            progressPercent = CreateThreadSafeSmartHandler(0.0);
        }

        public void Start()
        {
            progressPercent.Value = 0.0;
            isRunning.Value = true;
        }

        public void UpdatePercent(int done, int total)
        {
            progressPercent.Value = 100.0 * done / total;
        }

        public void Complete()
        {
            progressPercent.Value = 100.0;
            isRunning.Value = false;
        }

        public ISmartHandler<bool> IsRunning => isRunning;

        public ISmartHandler<double> ProgressPercent => progressPercent;
    }
}
