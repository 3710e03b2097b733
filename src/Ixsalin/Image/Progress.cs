using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Progress of work run on the calling thread: Start marks it running, Complete ends it at
    /// 100 and Cancel ends it back at 0.
    /// </summary>
    public class Progress : IProgress
    {
        private SmartHandler<bool> isRunning;
        private SmartHandler<double> progressPercent;

        public Progress()
        {
            isRunning = new SmartHandler<bool>(false);
            progressPercent = new SmartHandler<double>(0.0);
        }

        public void Start(double percent)
        {
            progressPercent.Value = percent;
            isRunning.Value = true;
        }

        public void UpdatePercent(double percent)
        {
            progressPercent.Value = percent;
        }

        public void UpdatePercent(int done, int total)
        {
            UpdatePercent(100.0 * done / total);
        }

        public void Complete()
        {
            progressPercent.Value = 100.0;
            isRunning.Value = false;
        }

        public void Cancel()
        {
            progressPercent.Value = 0.0;
            isRunning.Value = false;
        }

        public ISmartHandler<bool> IsRunning => isRunning;

        public ISmartHandler<double> ProgressPercent => progressPercent;
    }
}
