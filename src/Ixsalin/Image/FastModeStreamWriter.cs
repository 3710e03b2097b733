/*
 * Chooses how a fast-mode stream is stored. Mode selects temporary BIN writing, direct file
 * writing or RAM writing, and FileType selects the FIT or SER implementation inside each of the
 * three holders. Start sizes the run from SizeLimit, starts the holder for the current Mode, and
 * rebinds the exposed state, progress and cancel holders to it. AddImage and Stop are routed by
 * Mode as it is at call time, so changing Mode during a run sends them to a different writer.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class FastModeStreamWriter : BaseListener, IFastModeStreamWriter
    {
        private int width;
        private int height;

        private IAVICreator creator;
        private BitmapCreator bmc;

        private SmartHandlerHolder<FastModeTempFileWriterState> stateHolder;
        private ProgressHolder streamProgressHolder;
        private ProgressHolder decodeProgressHolder;
        private SmartActionHolder cancelDecode;

        /// <summary>
        /// Each holder forwards to the FIT or SER writer chosen by SwitchFileType; the concrete
        /// writers are created once and owned as children.
        /// </summary>
        private FastModeTempFileWriterHolder tempFileWriter;
        private FastModeTempFITFileWriter tempFITFileWriter;
        private FastModeTempSERFileWriter tempSERFileWriter;

        private FastModeFileWriterHolder fileWriter;
        private FastModeFITFileWriter fitFileWriter;
        private FastModeSERFileWriter serFileWriter;

        private FastModeRAMWriterHolder ramWriter;
        private FastModeSERRAMWriter serRAMWriter;
        private FastModeFITRAMWriter fitRAMWriter;

        public FastModeStreamWriter(ITimingHelper timing, string dataDir, IAVICreator creator)
        {
            this.creator = creator;
            tempFileWriter = new FastModeTempFileWriterHolder();
            tempFITFileWriter = AddChild(new FastModeTempFITFileWriter(timing, dataDir));
            tempSERFileWriter = AddChild(new FastModeTempSERFileWriter(timing, dataDir));

            fileWriter = new FastModeFileWriterHolder();
            fitFileWriter = AddChild(new FastModeFITFileWriter(timing));
            serFileWriter = AddChild(new FastModeSERFileWriter(timing));

            ramWriter = new FastModeRAMWriterHolder();
            serRAMWriter = AddChild(new FastModeSERRAMWriter(timing));
            fitRAMWriter = AddChild(new FastModeFITRAMWriter(timing));
            
            Mode = new SmartHandler<FastModeStreamWriterMode>(FastModeStreamWriterMode.WriteToBIN);
            FileType = new SmartHandler<FastModeStreamWriterFileType>(FastModeStreamWriterFileType.SER);
            AddListen(FileType, SwitchFileType, true);
            DrawingMode = new SmartHandler<FastModeDrawingMode>(FastModeDrawingMode.DrawAll);

            DrawEvery = SmartRangeDouble.CreateLinear(0.5, 4, 1, 0.5);
            SizeLimit = SmartRangeDouble.CreateLinear(0.1, 4, 2, 0.1);

            bmc = new BitmapCreator();
            stateHolder = new SmartHandlerHolder<FastModeTempFileWriterState>();
            streamProgressHolder = new ProgressHolder();
            decodeProgressHolder = new ProgressHolder();
            cancelDecode = new SmartActionHolder(null);
        }

        private void SwitchFileType()
        {
            switch (FileType.Value)
            {
                case FastModeStreamWriterFileType.FIT:
                    tempFileWriter.Set(tempFITFileWriter);
                    fileWriter.Set(fitFileWriter);
                    ramWriter.Set(fitRAMWriter);
                    break;
                case FastModeStreamWriterFileType.SER:
                    tempFileWriter.Set(tempSERFileWriter);
                    fileWriter.Set(serFileWriter);
                    ramWriter.Set(serRAMWriter);
                    break;
                // For any other file type the temp and file holders are cleared, while ramWriter
                // keeps its previous writer.
                default:
                    tempFileWriter.Clear();
                    fileWriter.Clear();
                    break;
            }
        }

        /// <summary>
        /// Turns SizeLimit, in units of 2^30 bytes, into a frame count for 16-bit pixels. For FIT
        /// each frame costs pixels*2 + 98 bytes. A 640x480 frame (307200 pixels) costs 614498
        /// bytes, so 2 gives 2147483648 / 614498 = 3494 frames. For SER each frame costs pixels*2 +
        /// 8, and the 178-byte header must fit in the leftover bytes or one frame is dropped. For
        /// 640x480 that is 307208 bytes a frame and 6990 frames with 99728 bytes left, enough for
        /// the header. Other types return -1.
        /// </summary>
        private int CalculteMaxFrames(int pixels)
        {
            double freeSpace = SizeLimit.Value.Value * 1073741824;

            switch (FileType.Value)
            {
                case FastModeStreamWriterFileType.FIT:
                    int fitHeaderSize = 98;
                    int fitImageSize = (pixels * 2) + fitHeaderSize;
                    return (int)(freeSpace / fitImageSize);
                case FastModeStreamWriterFileType.SER:
                    int serHeaderSize = 178;
                    int serImageSize = (pixels * 2) + 8;
                    double ret = freeSpace / serImageSize;
                    if (freeSpace % serImageSize >= serHeaderSize)
                        return (int) ret;
                    return ((int)ret) - 1;
                default:
                    return -1;
            }
        }

        public void Start(ICamera2 camera, string filepath, string filename)
        {
            width = camera.Subframe.Width.Value.Value;
            height = camera.Subframe.Height.Value.Value;

            int pixels = width*height;

            // WriteDirectly binds no decode progress or cancel action, so those holders keep
            // whatever an earlier run set.
            switch (Mode.Value)
            {
                case FastModeStreamWriterMode.WriteToBIN:
                    tempFileWriter.StartStreaming(CalculteMaxFrames(pixels), pixels, camera, filepath, filename);
                    stateHolder.SetHandler(tempFileWriter.State);
                    streamProgressHolder.Set(tempFileWriter.StreamProgress);
                    decodeProgressHolder.Set(tempFileWriter.DecodeProgress);
                    cancelDecode.SetAction(tempFileWriter.CancelDecode);
                    break;
                case FastModeStreamWriterMode.WriteDirectly:
                    fileWriter.StartStreaming(CalculteMaxFrames(pixels), pixels, camera, filepath, filename);
                    stateHolder.SetHandler(fileWriter.State);
                    streamProgressHolder.Set(fileWriter.Progress);
                    break;
                case FastModeStreamWriterMode.WriteToRAM:
                    ramWriter.StartStreaming(CalculteMaxFrames(pixels), pixels, camera, filepath, filename);
                    stateHolder.SetHandler(ramWriter.State);
                    streamProgressHolder.Set(ramWriter.StreamProgress);
                    decodeProgressHolder.Set(ramWriter.DecodeProgress);
                    cancelDecode.SetAction(ramWriter.CancelDecode);
                    break;
            }
        }

        public void Stop()
        {
            switch (Mode.Value)
            {
                case FastModeStreamWriterMode.WriteToBIN:
                    tempFileWriter.StopStreaming(true);
                    break;
                case FastModeStreamWriterMode.WriteDirectly:
                    fileWriter.StopStreaming();
                    break;
                case FastModeStreamWriterMode.WriteToRAM:
                    ramWriter.StopStreaming(true);
                    break;
            }
        }

        public void AddImage(IntPtr pointer)
        {
            switch (Mode.Value)
            {
                case FastModeStreamWriterMode.WriteToBIN:
                    tempFileWriter.AddImage(pointer);
                    break;
                case FastModeStreamWriterMode.WriteDirectly:
                    fileWriter.AddImage(pointer);
                    break;
                case FastModeStreamWriterMode.WriteToRAM:
                    ramWriter.AddImage(pointer);
                    break;
            }
        }

        public ISmartHandler<FastModeTempFileWriterState> State { get { return stateHolder; } }

        public IProgress StreamProgress { get { return streamProgressHolder; } }

        public IProgress DecodeProgress { get { return decodeProgressHolder; } }

        #region IFastModeStreamWriter Members

        public ISetableSmartHandler<FastModeStreamWriterMode> Mode { get; private set; }

        public ISetableSmartHandler<FastModeStreamWriterFileType> FileType { get; private set; }

        public ISetableSmartHandler<FastModeDrawingMode> DrawingMode { get; private set; }

        public ISmartRangeDouble DrawEvery { get; private set; }

        public ISmartAction CancelDecode { get { return cancelDecode; } }

        public ISmartRangeDouble SizeLimit { get; private set; }

        public ISmartHandler<bool> IsAvailable
        {
            // Availability comes from the AVI creator passed in, whatever Mode and FileType are
            // selected.
            get { return creator.IsAvailable; }
        }

        #endregion
    }
}
