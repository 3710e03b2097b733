using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class FastModeStreamWriterEmpty : BaseListener, IFastModeStreamWriter
    {
        public FastModeStreamWriterEmpty()
        {
            State = new SmartHandlerEmpty<FastModeTempFileWriterState>();
            Mode = new SmartSetableHandlerEmpty<FastModeStreamWriterMode>();
            // DrawingMode is a real handler, unlike the others, so it can be set.
            DrawingMode = new SmartHandler<FastModeDrawingMode>(FastModeDrawingMode.DrawAll);
            SizeLimit = new SmartRangeDoubleEmpty();
            DrawEvery = new SmartRangeDoubleEmpty();
            CancelDecode = SmartAction.Empty;
            StreamProgress = EmptyCreator.Create<IProgress>();
            DecodeProgress = EmptyCreator.Create<IProgress>();
            IsAvailable = new SmartHandlerEmpty<bool>();
            FileType = new SmartSetableHandlerEmpty<FastModeStreamWriterFileType>();
        }

        /// <summary>
        /// Parameter order here is filename then filepath, the reverse of the main writer's.
        /// </summary>
        public void Start(ICamera2 camera, string filename, string filepath)
        {

        }

        public void Stop()
        {

        }

        public void AddImage(IntPtr pointer)
        {

        }

        #region IFastModeStreamWriter Members

        public ISmartHandler<FastModeTempFileWriterState> State { get; private set; }

        public ISetableSmartHandler<FastModeStreamWriterMode> Mode { get; private set; }

        public ISetableSmartHandler<FastModeDrawingMode> DrawingMode { get; private set; }

        public ISmartRangeDouble SizeLimit { get; private set; }

        public ISmartRangeDouble DrawEvery { get; private set; }

        public ISmartAction CancelDecode { get; private set; }
        
        public IProgress StreamProgress { get; private set; }

        public IProgress DecodeProgress { get; private set; }

        public ISmartHandler<bool> IsAvailable { get; private set; }

        public ISetableSmartHandler<FastModeStreamWriterFileType> FileType { get; private set; }
        #endregion
    }
}
