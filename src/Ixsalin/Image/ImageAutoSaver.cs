/*
 * Saves camera frames automatically and drives a fast-mode stream writer, while keeping flags that
 * decide which settings a UI should show. At normal exposure speed, each image the camera raises
 * is written as a numbered FITS file, provided auto-save is on and the name is valid. At Fast
 * speed, single frames are ignored. Instead, starting capture with auto-save on starts the
 * FastModeStreamWriter, and the writer's State then drives the status text and the progress flags.
 * Most settings are the writer's own handlers passed through, and memory usage is refreshed on a
 * repeating timer.
 */
using Ixsalin.Core;
using System;
using System.IO;
using System.Diagnostics;

namespace Ixsalin.Image
{
    public class ImageAutoSaver : BaseTimeListener, IImageAutoSaver
    {
        private SmartHandler<bool> fileNameIsValid;
        private SmartHandler<bool> showFastMode;
        private SmartHandler<bool> showMode;
        private SmartHandler<bool> showRefreshScreenRate;
        private SmartHandler<bool> showAutoSaveOptions;
        private SmartHandler<bool> showDecodeProgress;
        private SmartHandler<bool> showStreamProgress;
        private SmartHandler<string> memoryUsage;
        private SmartHandler<string> state;
        private SmartHandler<string> timeRemaining;
        private Stopwatch sw = new Stopwatch();
        private Stopwatch updateFPS = new Stopwatch();
        /// <summary>
        /// Running suffix for SER file names. It starts at zero and is kept across captures for the
        /// life of this instance, so the first candidate name is Image0.ser.
        /// </summary>
        private int serNum = 0;
        private string settingsDir;
        private string tempFilename;
        private Process proc;
        /// <summary>
        /// Throttles Process.Refresh to at most once per second; the refresh cost is paid only on
        /// those ticks.
        /// </summary>
        private Stopwatch swMemoryUpdate;
        private ICamera2 camera;
        private FastModeStreamWriter fmsw;

        public ImageAutoSaver(ITimingHelper timing, ICamera2 camera, string settingsDir, string appName, FastModeStreamWriter fmsw)
            : base(timing)
        {
            this.settingsDir = settingsDir;
            Tools.CreateDirectory(settingsDir);
            // The default save folder is a subfolder of the user's Pictures folder, named after
            // appName and created if needed.
            var defaultDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures), appName);
            Tools.CreateDirectory(defaultDir);
            AutoSave = new SmartToggle(SmartAction.DoNothing, "Auto Save", SmartAction.DoNothing, "Stop Auto Save");
            Folder = new IxsalinDirectory(defaultDir);
            FileName = new SmartHandler<string>("Image");
            // The file counter is bounded from 1 up to int.MaxValue.
            FileNumber = SmartRangeInt.CreateLinear(1, int.MaxValue, 1, 1);
            AppendType = new SmartHandler<FileNumberAppendType>(FileNumberAppendType.RightPadded);
            this.fileNameIsValid = new SmartHandler<bool>(true);
            this.memoryUsage = new SmartHandler<string>("0 MB");
            this.state = new SmartHandler<string>("Idle");
            this.timeRemaining = new SmartHandler<string>(string.Empty);
            this.fmsw = fmsw;
            // These properties hold the writer's own handler objects rather than copies, so a
            // change made through this class reaches the writer directly.
            this.DrawingMode = fmsw.DrawingMode;
            this.RefreshScreenRate = fmsw.DrawEvery;
            this.Mode = fmsw.Mode;
            this.StreamProgress = fmsw.StreamProgress;
            this.DecodeProgress = fmsw.DecodeProgress;
            this.CancelDecode = fmsw.CancelDecode;
            this.SizeLimitGB = fmsw.SizeLimit;
            this.FileType = fmsw.FileType;
            this.AddSaveFile(Path.Combine(settingsDir, "ImageAutoSaver.txt"), true);
            this.showStreamProgress = new SmartHandler<bool>(false);
            this.showDecodeProgress = new SmartHandler<bool>(false);
            // The initial flag values are computed from current state here, because the listeners
            // added below only react to later changes.
            this.showRefreshScreenRate = new SmartHandler<bool>(fmsw.DrawingMode.Value == FastModeDrawingMode.DrawEvery);
            this.showAutoSaveOptions = new SmartHandler<bool>(camera.CameraSpecificOptions.ExposureSpeed.Value.Value != CameraSpecificOptionsExposureSpeed.Fast);
            this.showMode = new SmartHandler<bool>(false);
            this.AddListen<IRawImage>(camera.ImageGenerated, OnImageGenerated);
            this.AddListen(FileName, CheckValidFileName, true);
            this.showFastMode = new SmartHandler<bool>(camera.CameraSpecificOptions.ExposureSpeed.Value.Value == CameraSpecificOptionsExposureSpeed.Fast);
            // Keeps showFastMode and showAutoSaveOptions opposite to each other. Fast speed hides
            // the numbering options, which apply only to per-frame FITS saving.
            this.AddListen(camera.CameraSpecificOptions.ExposureSpeed.Value, () =>
                {
                    if (camera.CameraSpecificOptions.ExposureSpeed.Value.Value == CameraSpecificOptionsExposureSpeed.Fast)
                    {
                        showFastMode.Value = true;
                        showAutoSaveOptions.Value = false;
                    }
                    else
                    {
                        showFastMode.Value = false;
                        showAutoSaveOptions.Value = true;
                    }
                });
            // When capture stops, both stopwatches are reset to zero.
            this.AddListen(camera.StartStopImage.IsOn, () =>
                {
                    if (!camera.StartStopImage.IsOn.Value)
                    {
                        sw.Reset();
                        updateFPS.Reset();
                    }
                });
            this.camera = camera;
            this.proc = Process.GetCurrentProcess();
            this.swMemoryUpdate = Stopwatch.StartNew();

            // showMode depends on three flags, so it listens to all three. The direct call then
            // sets its first value.
            AddListen(showFastMode, UpdateShowMode);
            AddListen(showDecodeProgress, UpdateShowMode);
            AddListen(showStreamProgress, UpdateShowMode);
            UpdateShowMode();

            AddListen(fmsw.DrawingMode, () =>
                {
                    showRefreshScreenRate.Value = fmsw.DrawingMode.Value == FastModeDrawingMode.DrawEvery;
                });

            AddListen(fmsw.State, OnUpdateState);
            // This is a second listener on the same IsOn handler; it handles the start of capture.
            AddListen(camera.StartStopImage.IsOn, OnStartStopImage);

            this.AddRepeat(UpdateMemoryUsage, "ImageAutoSaver-Cycle");
        }


        /// <summary>
        /// showMode is true only in fast mode while neither a stream nor a decode is running. For
        /// example, fast mode plus Streaming gives false, which hides the format settings during a
        /// stream.
        /// </summary>
        private void UpdateShowMode()
        {
            this.showMode.Value = showFastMode.Value && !showDecodeProgress.Value && !showStreamProgress.Value;
        }

        /// <summary>
        /// Acts only when capture starts with auto-save on and Fast speed. In every other case the
        /// writer is not started.
        /// </summary>
        private void OnStartStopImage()
        {
            if (camera.StartStopImage.IsOn.Value)
            {
                if (this.AutoSave.IsOn.Value && camera.CameraSpecificOptions.ExposureSpeed.Value.Value == CameraSpecificOptionsExposureSpeed.Fast)
                {
                    if (tempFilename != FileName.Value)
                    {
                        tempFilename = FileName.Value;
                    }

                    switch (fmsw.FileType.Value)
                    {
                        case FastModeStreamWriterFileType.FIT:
                            // For FIT files the bare base name is passed on, and the writer does
                            // its own naming.
                            fmsw.Start(camera, Folder.Path.Value, FileName.Value);
                            break;
                        case FastModeStreamWriterFileType.SER:
                            // Probes candidate names until it finds a free one. For example, if
                            // Image0.ser and Image1.ser already exist, the writer starts as Image2
                            // and serNum is left at 3. The name passed to Start carries no .ser
                            // extension.
                            var fileFullName = Path.Combine(Folder.Path.Value, string.Format("{0}{1}.ser", FileName.Value, serNum));
                            while (File.Exists(fileFullName))
                            {
                                serNum++;
                                fileFullName = Path.Combine(Folder.Path.Value, string.Format("{0}{1}.ser", FileName.Value, serNum));
                            }
                            fmsw.Start(camera, Folder.Path.Value, string.Format("{0}{1}", FileName.Value, serNum));
                            serNum++;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Only reacts at Fast speed. Each writer state sets the status text and the progress
        /// flags, and those flags in turn recompute showMode through their listeners. A state not
        /// listed leaves everything unchanged.
        /// </summary>
        private void OnUpdateState()
        {
            if (camera.CameraSpecificOptions.ExposureSpeed.Value.Value == CameraSpecificOptionsExposureSpeed.Fast)
            {
                switch (fmsw.State.Value)
                {

                    case FastModeTempFileWriterState.Idle:
                        this.state.Value = "Idle";
                        this.showStreamProgress.Value = false;
                        this.showDecodeProgress.Value = false;
                        // Back at Idle, the refresh-rate row reappears only if the drawing mode is
                        // DrawEvery, matching the DrawingMode listener.
                        this.showRefreshScreenRate.Value = fmsw.DrawingMode.Value == FastModeDrawingMode.DrawEvery;
                        break;
                    case FastModeTempFileWriterState.Streaming:
                        this.state.Value = "Streaming...";
                        this.showDecodeProgress.Value = false;
                        this.showStreamProgress.Value = true;
                        this.showRefreshScreenRate.Value = false;
                        break;
                    case FastModeTempFileWriterState.Decoding:
                        this.state.Value = "Decoding...";
                        this.showDecodeProgress.Value = true;
                        this.showStreamProgress.Value = false;
                        this.showRefreshScreenRate.Value = false;
                        break;
                }
            }
        }

        private void UpdateMemoryUsage()
        {
            // Process keeps its figures cached until Refresh is called. WorkingSet64 is read on
            // every cycle, so it updates only about once a second.
            if (this.swMemoryUpdate.ElapsedMilliseconds > 1000)
            {
                this.swMemoryUpdate.Restart();
                this.proc.Refresh();
            }
            var memByte = this.proc.WorkingSet64;
            // Uses decimal megabytes. For example, 1,234,567,890 bytes shows as "1234.57 MB", with
            // the current culture's decimal separator.
            this.memoryUsage.Value = string.Format("{0:0.00} MB", memByte / 1000000.0);
        }

        /// <summary>
        /// Returns early if auto-save is off or the name is invalid. Fast-speed frames are skipped
        /// here because the stream writer stores those.
        /// </summary>
        private void OnImageGenerated(IRawImage rawImage)
        {
            if (!this.AutoSave.IsOn.Value)
            {
                return;
            }
            if (!this.fileNameIsValid.Value)
            {
                return;
            }
            if (this.camera.CameraSpecificOptions.ExposureSpeed.Value.Value != CameraSpecificOptionsExposureSpeed.Fast)
            {
                var image = rawImage.CreateImage(HotPixelRemoversMono.None);
                var fileName = FileName.Value;
                // With FileName "Image" and number 7, the four modes give "7_Image", "0007_Image",
                // "Image_7" and "Image_0007". The padded modes use at least four digits, so 12345
                // prints in full. Any other AppendType keeps the plain name.
                switch (AppendType.Value)
                {

                    case FileNumberAppendType.Left:
                        fileName = string.Format("{0}_{1}", this.FileNumber.Value.Value, FileName.Value);
                        break;
                    case FileNumberAppendType.LeftPadded:
                        fileName = string.Format("{0:0000}_{1}", this.FileNumber.Value.Value, FileName.Value);
                        break;
                    case FileNumberAppendType.Right:
                        fileName = string.Format("{0}_{1}", FileName.Value, this.FileNumber.Value.Value);
                        break;
                    case FileNumberAppendType.RightPadded:
                        fileName = string.Format("{0}_{1:0000}", FileName.Value, this.FileNumber.Value.Value);
                        break;
                }
                image.SaveFITS(Path.Combine(Folder.Path.Value, string.Format("{0}.fit", fileName)));
                // The counter advances only after SaveFITS returns. If the save throws, the same
                // number is used on the next frame.
                FileNumber.Value.Value++;
            }
        }

        /// <summary>
        /// Runs three checks in order: empty, invalid characters, then a trial create and delete of
        /// a .fit file in the settings folder. The trial catches names the file system rejects even
        /// though they pass the character check. Any exception, including one from the delete,
        /// marks the name invalid.
        /// </summary>
        private void CheckValidFileName()
        {
            var fileName = FileName.Value;
            if (string.IsNullOrEmpty(fileName))
            {
                this.fileNameIsValid.Value = false;
                return;
            }

            if (fileName.IndexOfAny(Path.GetInvalidFileNameChars()) != -1)
            {
                this.fileNameIsValid.Value = false;
                return;
            }

            var filePath = Path.Combine(settingsDir, string.Format("{0}.fit", fileName));
            var result = true;
            try
            {
                Tools.CreateFile(filePath, false);
                Tools.DeleteFile(filePath);
            }
            catch (Exception)
            {
                result = false;
            }
            this.fileNameIsValid.Value = result;
        }

        public ISmartToggle AutoSave { get; private set; }

        public IIxsalinDirectory Folder { get; private set; }

        public ISetableSmartHandler<string> FileName { get; private set; }

        public ISmartRangeInt FileNumber { get; private set; }

        public ISetableSmartHandler<FileNumberAppendType> AppendType { get; private set; }

        public ISmartHandler<bool> FileNameIsValid
        {
            get
            {
                return this.fileNameIsValid;
            }
        }

        public ISetableSmartHandler<FastModeStreamWriterFileType> FileType { get; private set; }

        public ISetableSmartHandler<FastModeStreamWriterMode> Mode { get; private set; }

        public ISetableSmartHandler<FastModeDrawingMode> DrawingMode { get; private set; }

        public ISmartRangeDouble RefreshScreenRate { get; private set; }

        public ISmartRangeDouble SizeLimitGB { get; private set; }

        public ISmartHandler<string> MemoryUsage
        {
            get
            {
                return this.memoryUsage;
            }
        }

        /// <summary>
        /// Frame rate comes straight from the camera, not from this class.
        /// </summary>
        public ISmartHandler<double> FPS
        {
            get
            {
                return this.camera.FastModeFPS;
            }
        }

        public ISmartHandler<string> State
        {
            get
            {
                return this.state;
            }
        }

        public ISmartHandler<string> TimeRemaining
        {
            get
            {
                return this.timeRemaining;
            }
        }

        public ISmartHandler<bool> ShowFastMode
        {
            get
            {
                return this.showFastMode;
            }
        }

        public ISmartHandler<bool> ShowMode
        {
            get
            {
                return this.showMode;
            }
        }

        public ISmartHandler<bool> ShowRefreshScreenRate
        {
            get
            {
                return this.showRefreshScreenRate;
            }
        }

        public ISmartHandler<bool> ShowAutoSaveOptions
        {
            get
            {
                return this.showAutoSaveOptions;
            }
        }

        public ISmartHandler<bool> ShowStreamProgress
        {
            get
            {
                return this.showStreamProgress;
            }
        }

        public ISmartHandler<bool> ShowDecodeProgress
        {
            get
            {
                return this.showDecodeProgress;
            }
        }

        public IProgress StreamProgress { get; private set; }

        public IProgress DecodeProgress { get; private set; }

        public ISmartAction CancelDecode { get; private set; }

        /// <summary>
        /// Whether the fast-mode writer can be used is decided by the writer itself.
        /// </summary>
        public ISmartHandler<bool> FastModeIsAvailable
        {
            get
            {
                return this.fmsw.IsAvailable;
            }
        }
    }
}
