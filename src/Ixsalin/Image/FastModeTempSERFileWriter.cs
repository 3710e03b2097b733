#define SER_TEMP_FILE
#if SER_TEMP_FILE

using System;
using System.IO;
using System.Threading;

using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class FastModeTempSERFileWriter : BaseListener, IFastModeTempFileWriter
    {
        #region Properties

        public ISmartHandler<FastModeTempFileWriterState> State { get { return state; } }
        public ISmartAction CancelDecode { get; private set; }
        public IProgress StreamProgress { get { return streamProgress; } }
        public IProgress DecodeProgress { get { return decodeProgress; } }

        #endregion

        #region Fields

        private BinaryWriter writer;

        private string tempFile;
        private byte[] tempBytes;
        private ushort[] tempResult;
        private int nTempByte;
        private byte[] imageHeader;

        private object padlock;
        private ThreadSafeSmartHandler<FastModeTempFileWriterState> state;
        
        private int nTempImages;
        private int nTempImagesMax;
        private ThreadSafeProgress streamProgress;
        private ThreadSafeProgress decodeProgress;
        private Thread decodeThread;
        private AutoResetEvent decodeARE;
        private bool isDecodeThreadFinished;
        private bool cancelDecode;

        private SERCreator creator;
        private ICamera2 camera;
        private string filename;
        private SmartHandler<ushort[]> decodedImage;

        #endregion

        #region Constructor

        public FastModeTempSERFileWriter(
            ITimingHelper timing, 
            string dataDir)
        {
            padlock = new object();
            creator = new SERCreator();

            string s = "ImageStart";
            int l = s.Length;
            imageHeader = new byte[l];
            for (int i = 0; i < l; ++i)
                imageHeader[i] = (byte)s[i];
            tempFile = Tools.CreateDirectoryForFile(Path.Combine(dataDir, "FastMode", "TempFile.bin"));
            state = new ThreadSafeSmartHandler<FastModeTempFileWriterState>(timing, FastModeTempFileWriterState.Idle);
            CancelDecode = new SmartAction(() => cancelDecode = true);
            
            nTempImages = 0;
            nTempImagesMax = 0;
            streamProgress = new ThreadSafeProgress(timing);
            decodeProgress = new ThreadSafeProgress(timing);
            decodedImage = new SmartHandler<ushort[]>();

            isDecodeThreadFinished = false;
            decodeARE = new AutoResetEvent(false);
            decodeThread = new Thread(Thread_DecodeMain);
            decodeThread.Start();
        }

        #endregion

        #region Overrides

        protected override void DoShutdown()
        {
            base.DoShutdown();
            
            Tools.DeleteFile(tempFile);

            isDecodeThreadFinished = true;
            decodeARE.Set();
        }

        #endregion

        #region Methods

        public void StartStreaming(int maxImages, int nPixel, ICamera2 camera, string filepath, string filename)
        {
            if (state.Value != FastModeTempFileWriterState.Idle)
                return;

            this.camera = camera;
            this.filename = string.Format(@"{0}\{1}.ser", filepath, filename);

            StopStreaming(false);
            lock(padlock)
            {
                SetupArrays(nPixel);

                // initialize values
                nTempImages = 0;
                nTempImagesMax = maxImages;
                streamProgress.Start();

                // create a temporary disk file where we can store the images as we receive them
                Tools.DeleteFile(tempFile);
                writer = new BinaryWriter(new FileStream(tempFile, FileMode.OpenOrCreate));

                state.Value = FastModeTempFileWriterState.Streaming;
            }
        }

        public void StopStreaming(bool decode)
        {
            // release our thread handle to the disk file so we can use it above in the other thread
            lock(padlock)
            {
                if (writer == null)
                    return;

                writer.Close();
                writer = null;
            }

            if (decode)
                Decode();
            else
                state.Value = FastModeTempFileWriterState.Idle;
        }

        public void AddImage(IntPtr imagePointer)
        {
            lock (padlock)
            {
                // not expecting this to happen, but just in case
                if (writer == null || state.Value != FastModeTempFileWriterState.Streaming)
                    return;

                // use unmananged memory copy rather than Marshal because it is much quicker
                using (IBytePointer source = new SafeBytePointerIntPtr(imagePointer, 0))
                using (IBytePointer dest = new SafeBytePointer(tempBytes))
                    MemoryHelper.Copy(source, dest, nTempByte);

                // write image data to our temporary file
                writer.Write(imageHeader);
                writer.Write(tempBytes);

                // handle the next image or complete the streaming
                if (++nTempImages >= nTempImagesMax)
                {
                    streamProgress.Complete();
                    camera.StartStopImage.Off.Perform();
                    Decode();
                }
                else
                    streamProgress.UpdatePercent(nTempImages, nTempImagesMax);
            }
        }

        private void Decode()
        {
            if (!File.Exists(tempFile))
                return;

            decodeProgress.Start();
            cancelDecode = false;

            state.Value = FastModeTempFileWriterState.Decoding;
            decodeARE.Set();
        }


        private void Thread_DecodeMain()
        {
            while (!isDecodeThreadFinished)
            {
                decodeARE.WaitOne();
                if (isDecodeThreadFinished)
                    break;

                lock (padlock)
                {
                    if (!File.Exists(tempFile) || state.Value != FastModeTempFileWriterState.Decoding)
                        continue;

                    // make sure the writing stream handle is closed.
                    if (writer != null)
                    {
                        writer.Close();
                        writer = null;
                    }

                    // do this as a file stream so that we can check current position against length to know when we are complete
                    using (FileStream fs = new FileStream(tempFile, FileMode.Open))
                    using (BinaryReader reader = new BinaryReader(fs))
                    {
                        int nWritten = 0;
                        try
                        {
                            creator.Open(filename, camera.Subframe.Width.Value.Value, camera.Subframe.Height.Value.Value, camera, nTempImagesMax);

                            while (FindStartOfImage(reader, fs))
                            {
                                if (cancelDecode)
                                    break;

                                if (fs.Position <= fs.Length - nTempByte)
                                {
                                    decodeProgress.UpdatePercent(fs.Position, fs.Length);
                                    using (IBytePointer source = new SafeBytePointer(reader.ReadBytes(nTempByte)))
                                    using (IBytePointer dest = new SafeBytePointer(tempResult))
                                        MemoryHelper.Copy(source, dest, nTempByte);

                                    if (creator.WriteFrame(tempResult))
                                        ++nWritten;
                                }
                            }
                        }
                        catch(Exception x)
                        {
                            System.Diagnostics.Trace.TraceError(x.ToString());
                        }
                        finally
                        {
                            creator.Close(nWritten);
                        }
                    }
                    decodeProgress.Complete();

                    state.Value = FastModeTempFileWriterState.Idle;
                }
            }
        }

        private void SetupArrays(int nPixel)
        {
            int nByte = 2 * nPixel;
            if (tempBytes != null && nTempByte == nByte)
                return;

            nTempByte = nByte;
            tempBytes = new byte[nByte];
            tempResult = new ushort[nPixel];
        }

        private bool FindStartOfImage(BinaryReader reader, FileStream stream)
        {
            int c = 0;
            int r = 0;
            while (stream.Position != stream.Length)
            {
                if (cancelDecode)
                    return false;

                if (imageHeader[c] == reader.ReadByte())
                    ++c;
                else if (++r > 4 * nTempByte)
                    return false;
                else c = 0;
                    
                if (imageHeader.Length == c)
                    return true;
            }

            return false;
        }
        #endregion
    }



    public class FastModeTempFileWriterHolder : BaseHolder, IFastModeTempFileWriter
    {
        private SmartActionHolder cancelDecode;
        private ProgressHolder streamProgress;
        private ProgressHolder decodeProgress;
        private SmartHandlerHolder<FastModeTempFileWriterState> state;

        private IFastModeTempFileWriter writer;

        public FastModeTempFileWriterHolder()
            : base(false)
        {
            cancelDecode = new SmartActionHolder(null);
            streamProgress = new ProgressHolder();
            decodeProgress = new ProgressHolder();
            state = new SmartHandlerHolder<FastModeTempFileWriterState>();
        }
        
        public void Clear()
        {
            Set(null);
        }

        public void Set(IFastModeTempFileWriter writer)
        {
            this.writer = writer;
            if (writer != null)
            {
                cancelDecode.SetAction(writer.CancelDecode);
                streamProgress.Set(writer.StreamProgress);
                decodeProgress.Set(writer.DecodeProgress);
                state.SetHandler(writer.State);
            }
            else
            {
                cancelDecode.Clear();
                streamProgress.Clear();
                decodeProgress.Clear();
                state.Clear();
            }
        }

        public void AddImage(IntPtr pointer)
        {
            writer.AddImage(pointer);
        }

        public void StartStreaming(int nMaxImage, int nPixel, ICamera2 camera, string filepath, string filename)
        {
            writer.StartStreaming(nMaxImage, nPixel, camera, filepath, filename);
        }

        public void StopStreaming(bool decode)
        {
            writer.StopStreaming(decode);
        }

        public ISmartAction CancelDecode { get { return cancelDecode; } }

        public IProgress StreamProgress { get { return streamProgress; } }

        public IProgress DecodeProgress { get { return decodeProgress; } }

        public ISmartHandler<FastModeTempFileWriterState> State { get { return state; } }
    }
}
#endif
