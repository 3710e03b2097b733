/*
 * Forwards IFastModeFileWriter calls to whichever writer was last passed to Set. It also rebinds
 * its own Progress and State holders to that writer, so code holding those objects follows each
 * switch. Clear detaches the writer and empties both holders. AddImage, StartStreaming and
 * StopStreaming call the current writer directly, so a writer must be set before they are used.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class FastModeFileWriterHolder : BaseHolder, IFastModeFileWriter
    {
        private IFastModeFileWriter fastModeFileWriter;

        private ProgressHolder progress;

        private SmartHandlerHolder<FastModeTempFileWriterState> state;

        public FastModeFileWriterHolder() : base(false)
        {
            progress = new ProgressHolder();
            state = new SmartHandlerHolder<FastModeTempFileWriterState>();
        }

        /// <summary>
        /// Rebinding progress and state together keeps them pointing at the same writer the calls
        /// go to.
        /// </summary>
        public void Set(IFastModeFileWriter writer)
        {
            fastModeFileWriter = writer;
            if (writer != null)
            {
                progress.Set(writer.Progress);
                state.SetHandler(writer.State);
            }
            else
            {
                progress.Clear();
                state.Clear();
            }
        }

        public void Clear()
        {
            Set(null);
        }

        #region IFastModeFileWriter Members

        public void AddImage(System.IntPtr pointer)
        {
            fastModeFileWriter.AddImage(pointer);
        }

        public void StartStreaming(int nMaxImage, int nPixel, ICamera2 camera, string filepath, string filename)
        {
            fastModeFileWriter.StartStreaming(nMaxImage, nPixel, camera, filepath, filename);
        }

        public void StopStreaming()
        {
            fastModeFileWriter.StopStreaming();
        }

        public IProgress Progress { get { return progress; } }

        public ISmartHandler<FastModeTempFileWriterState> State { get { return state; } }

        #endregion

    }
}
