/*
 * Simulates a camera by replaying .fit images from a chosen folder. The nested path manager scans
 * that folder, works out whether it holds image files, image files with a Settings subfolder, or
 * subfolders of images, and keeps a cursor over that list. TakeImage records a pending request and
 * a start time. Cycle, registered with the timing helper on Connect, waits out the exposure, takes
 * the next file from the cursor, reads it and fires ImageGenerated. Stepping by hand through the
 * replay controls skips that wait and produces an image at once when the camera is on and
 * connected.
 */
using System;
using System.Linq;
using Ixsalin.Core;
using System.Diagnostics;
using System.IO;

namespace Ixsalin.Image
{
    /// <summary>
    /// Reads images from a file and simulates them at the allocated exposure time.
    /// </summary>
    public class DemoCam : CameraBase, IDemoCamEditor
    {
        /// <summary>
        /// Cursor over the replay folder's contents, shared by timed capture through
        /// TryGetNextFitFile and by the manual replay commands. iCurrent is a zero-based index into
        /// values. hasGivenCurrent records whether the entry at iCurrent has already been handed
        /// out, and that decides whether the next timed read advances first.
        /// </summary>
        private class ImagePathManager : BaseSimpleUpdatable, IReplayControl
        {
            private IxsalinDirectory directory;
            private Mode mode;
            private int iCurrent;
            private bool hasGivenCurrent;
            private string[] values;

            public ImagePathManager(IxsalinDirectory directory)
            {
                this.directory = directory;
                // Rescans whenever the folder path changes, which resets the cursor to the first
                // entry.
                directory.Path.Updated += Assert;

                //Create commands.
                GoToStart = new SmartAction(DoGoToStart);
                GoBack = new SmartAction(DoGoBack);
                GoForward = new SmartAction(DoGoForward);

                Assert();
            }

            /// <summary>
            /// Files take priority: subfolders are used as entries only when the folder itself
            /// holds no .fit files. Every successful scan restarts at entry 0 with nothing yet
            /// given.
            /// </summary>
            private void Assert()
            {
                //We're going to search the directory for files and
                //folders to change them into paths.
                if (!directory.IsValid.Value)
                {
                    mode = Mode.NotValid;
                    return;
                }

                //Firstly look for files.
                values = directory.GetFiles("*.fit");
                if (values.Length > 0)
                {
                    //We have a file result.
                    if (Directory.Exists(Path.Combine(directory.Path.Value, "Settings")))
                    {
                        //There is a settings folder.
                        mode = Mode.SubSettings;
                    }
                    else
                    {
                        mode = Mode.File;
                    }
                    // Clearing hasGivenCurrent makes the first timed read return entry 0 instead
                    // of skipping past it.
                    iCurrent = 0;
                    hasGivenCurrent = false;
                    FireUpdated();
                    return;
                }

                //Check for sub directories.
                values = directory.GetDirectories();
                if (values.Length > 0)
                {
                    mode = Mode.Directory;
                    iCurrent = 0;
                    hasGivenCurrent = false;
                    FireUpdated();
                    return;
                }

                // There are neither files nor subfolders, so there is nothing to replay.
                mode = Mode.NotValid;
                FireUpdated();
                FireGoneBackwards();
            }

            public void DoGoToStart()
            {
                // Clearing hasGivenCurrent makes the next timed read return the first entry, and
                // IsAtEnd turns false, so a capture still pending in DemoCam can resume. No
                // ManualFileChange is raised, so no image is produced straight away.
                iCurrent = 0;
                hasGivenCurrent = false;
                FireUpdated();
            }

            public void DoGoBack()
            {
                // Clamps at the first entry; ManualFileChange then marks that entry as given.
                if (--iCurrent < 0) iCurrent = 0;
                FireUpdated();
                FireGoneBackwards();
                FireManualFileChange();
            }

            public void DoGoForward()
            {
                DoGoForward(true);
            }

            private void DoGoForward(bool isManual)
            {
                // Clamps at the last entry, so stepping past the end keeps the cursor there. A
                // timed advance passes isManual as false and raises no ManualFileChange, so
                // DemoCam does not produce a second image for the same step.
                if (++iCurrent >= values.Length) iCurrent = values.Length - 1;
                FireUpdated();
                if (isManual) FireManualFileChange();
            }

            public void SetCurrentFile(int currentFile)
            {
                // Takes a zero-based index, whereas CurrentFile reports a one-based one. Values
                // out of range are clamped; for example, 7 with 5 files becomes 4.
                iCurrent = currentFile;
                if (iCurrent < 0) iCurrent = 0;
                int nmrFiles = NmrFiles;
                if (iCurrent >= nmrFiles) iCurrent = nmrFiles - 1;

                FireUpdated();
                FireManualFileChange();
            }

            /// <summary>
            /// Gives the current file first after a new list or a rewind, then advances before
            /// reading, so the file that was current is skipped. At the end the clamp keeps
            /// returning the last file.
            /// </summary>
            public bool TryGetNextFitFile(out string file)
            {
                if (mode == Mode.NotValid)
                {
                    file = string.Empty;
                    return false;
                }

                // Advances only when the current entry was already handed out.
                if (hasGivenCurrent)
                    DoGoForward(false);
                hasGivenCurrent = true;
                return TryGetCurrentFitFile(out file);
            }

            /// <summary>
            /// In Directory mode, a subfolder with no .fit file falls through to the end check, and
            /// TryGetNextFitFile then moves on. Recursion therefore skips empty subfolders until it
            /// finds a file or reaches the end. Example: folders A (empty) and B, nothing given
            /// yet. The first call marks A as given and finds it empty. IsAtEnd is false because 1
            /// &lt; 2, so the next call advances to B and returns B's first file.
            /// </summary>
            public bool TryGetCurrentFitFile(out string file)
            {
                switch (mode)
                {
                    case Mode.File:
                    case Mode.SubSettings:
                        {
                            file = values[iCurrent];
                            return true;
                        }

                    case Mode.Directory:
                        {
                            string[] subFiles = Directory.GetFiles(values[iCurrent], "*.fit");
                            if (subFiles.Length > 0)
                            {
                                file = subFiles[0];
                                return true;
                            }
                        }
                        break;
                }

                if (IsAtEnd)
                {
                    file = string.Empty;
                    return false;
                }
                else
                {
                    return TryGetNextFitFile(out file);
                }
            }

            public event EventHandler GoneBackwards;
            private void FireGoneBackwards()
            {
                Tools.FireHandler(GoneBackwards, this);
            }

            public event EventHandler ManualFileChange;
            private void FireManualFileChange()
            {
                // A file stepped to by hand counts as given, so timed playback goes on after it.
                hasGivenCurrent = true;
                Tools.FireHandler(ManualFileChange, this);
            }

            /// <summary>
            /// In the file modes this is the folder of the current file; in Directory mode it is
            /// the subfolder itself; otherwise it is empty.
            /// </summary>
            public string GetCurrentFolder()
            {
                switch (mode)
                {
                    case Mode.File:
                    case Mode.SubSettings:
                        return Path.GetDirectoryName(values[iCurrent]);
                    case Mode.Directory:
                        return values[iCurrent];
                    default:
                        return string.Empty;
                }
            }

            public string GetNextFolder()
            {
                switch (mode)
                {
                    case Mode.File:
                    case Mode.SubSettings:
                        {
                            // Wraps to the first entry after the last; for example, index 2 of 3
                            // entries gives index 0.
                            int iNext = (iCurrent + 1) % values.Length;
                            return Path.GetDirectoryName(values[iNext]);
                        }
                    case Mode.Directory:
                        {
                            int iNext = (iCurrent + 1) % values.Length;
                            return values[iNext];
                        }
                    default:
                        return string.Empty;
                }
            }

            /// <summary>
            /// Looks one entry ahead of the cursor, so it names the settings for the image after
            /// the one just read. Directory mode wraps through GetNextFolder and expects a
            /// Settings.txt inside that subfolder.
            /// </summary>
            public string GetNextSettingsFile()
            {
                switch (mode)
                {
                    case Mode.Directory:
                        {
                            return Path.Combine(GetNextFolder(), "Settings.txt");
                        }

                    case Mode.SubSettings:
                        // SubSettings does not wrap, so past the last file there is no settings
                        // file. The name comes from the second space-separated word of the next
                        // file's name: "Image 12.fit" gives Settings\Settings 12.txt under the
                        // replay folder. A name with fewer than two words gives an empty path.
                        int iNext = iCurrent + 1;
                        if (iNext >= values.Length)
                        {
                            return string.Empty;
                        }

                        string[] tokens = Path.GetFileNameWithoutExtension(values[iNext])
                            .Split(' ');
                        if (tokens.Length < 2)
                        {
                            return string.Empty;
                        }

                        return Path.Combine(
                            directory.Path.Value,
                            "Settings",
                            string.Format("Settings {0}.txt", tokens[1]));

                    //Are plain files common enough to have settings in the root directory?
                    //This is probably an error case.
                    default:
                        return string.Empty;
                }
            }

            public int NmrFiles
            {
                get
                {
                    // values is null when the folder was invalid at construction, so this reports
                    // 0.
                    if (values != null) return values.Length;
                    return 0;
                }
            }

            public int CurrentFile
            {
                get
                {
                    return iCurrent + 1;
                }
            }

            public bool IsAtEnd
            {
                get
                {
                    // True once the one based position reaches the count, that is, at the last
                    // entry once it has been given. For example, with 5 files this holds from
                    // index 4.
                    return hasGivenCurrent && CurrentFile >= values.Length;
                }
            }

            #region Mode Enum

            private enum Mode
            {
                NotValid = 0,
                File = 1,
                Directory = 2,
                SubSettings = 3
            }

            #endregion

            #region IReplayControl Members

            public IIxsalinDirectory ReplayDir
            {
                get { return directory; }
            }

            public ISmartHandler<bool> CanChangeImage
            {
                get { return SmartHandler.AlwaysTrue; }
            }

            public ISmartAction GoToStart { get; private set; }

            public ISmartAction GoBack { get; private set; }

            public ISmartAction GoForward { get; private set; }

            #endregion
        }

        #region Constructor

        public DemoCam(ITimingHelper timing)
            : base(timing)
        {
            // Off by default, so stepping by hand produces no images until IsOn is set.
            IsOn = false;

            details = new CameraDetails();

            fitsReader = new FITSReader(HotPixelRemoversMono.WalkingGrid, new Debayer(null));

            imageDirectory = new IxsalinDirectory();
            // The camera follows the folder: a valid path connects it and an invalid one
            // disconnects it.
            imageDirectory.Path.Updated += AssertConnected;

            pathManager = new ImagePathManager(imageDirectory);
            // Manual steps in the replay controls produce an image straight away through
            // OnManualFileChange.
            pathManager.ManualFileChange += OnManualFileChange;

            this.CoolingControl = EmptyCreator.Create<ICoolingControl>();

            saveRawData = false;
            setExposureSettings = false;
            setStackingSettings = false;
            ignoreExposureTime = false;
            isBinning = false;

            // Connects at once if the directory is already valid.
            AssertConnected();
        }

        #endregion

        #region Variables

        //fields
        private CameraDetails details;
        /// <summary>
        /// Set by TakeImage and cleared when Cycle delivers an image or CancelImage runs.
        /// imageStartTime and exposureTime decide when Cycle may deliver.
        /// </summary>
        private bool isWaitingForImage;
        private DateTime imageStartTime;
        private TimeSpan exposureTime;
        private IxsalinDirectory imageDirectory;
        private ImagePathManager pathManager;
        private FITSReader fitsReader;
        /// <summary>
        /// Optional. When it is set, its exposure time replaces the requested one, and it is loaded
        /// with the next image's settings file.
        /// </summary>
        private ISettingEditor settingsEditor;
        private bool saveRawData;
        private bool setExposureSettings;
        private bool setStackingSettings;
        private bool ignoreExposureTime;
        private bool isBinning;

        public const string DemoCamSerial = "DemoCam";
        public const string DemoCamName = "Replay Cam";

        #endregion

        #region Shutdown

        protected override void DoShutdown()
        {
            // Removes the Cycle repeat before the base shutdown runs.
            Disconnect();
            base.DoShutdown();
        }

        #endregion

        #region Cycle

        /// <summary>
        /// Runs on each timing repeat while connected. Until the exposure time has passed since
        /// TakeImage, it returns early and leaves the request pending; IgnoreExposureTime skips
        /// that wait.
        /// </summary>
        private void Cycle()
        {
            if (!isWaitingForImage)
                return;

            //Assert we have exposed for the right time.
            if (!ignoreExposureTime && DateTime.Now - imageStartTime < exposureTime)
                return;

            //Do we have a file to load in?
            if (pathManager.IsAtEnd)
            {
                SetStatus(CameraStatus.Standby);
                return;
            }

            //Ok try and generate the image.
            string file;
            if (!pathManager.TryGetNextFitFile(out file))
            {
                SetStatus(CameraStatus.Standby);
                return;
            }

            //Load the image.
            IRawImage rawImage = GenerateRawImage(file);
            // A null image leaves the request pending. The cursor has already moved onto this
            // file, so the next cycle tries the one after it.
            if (rawImage == null)
                return;

            isWaitingForImage = false;

            Performance.App.Start(IxsalinImagePerformanceSections.NewImageTotal);

            //Finally fire the ImageGenerated.
            FireImageGenerated(rawImage);

            SetStatus(CameraStatus.Standby);
            Performance.App.Stop(IxsalinImagePerformanceSections.NewImageTotal);
            Performance.App.FireUpdated();
        }

        /// <summary>
        /// Reads the file as colour only when the colour mode is Colour and binning is off; binning
        /// always forces mono. The exposure given to the reader comes from the settings editor when
        /// one is set, otherwise from the last TakeImage.
        /// </summary>
        private IRawImage GenerateRawImage(string file)
        {
            //Lets check the exposure time.
            Performance.App.Start(IxsalinImagePerformanceSections.CreateImage);

            ImageType imageType = ColourMode.Value == CameraColourMode.Colour ?
                ImageType.Colour :
                ImageType.Mono;

            if (isBinning)
                imageType = ImageType.Mono;

            fitsReader.DefaultType = imageType;
            Stopwatch sw = Stopwatch.StartNew();
            double exposureSeconds = settingsEditor != null ?
                settingsEditor.ExposureTime.TotalSeconds :
                exposureTime.TotalSeconds;
            IRawImage rawImage = fitsReader.ReadRawImage(
                file,
                exposureSeconds,
                0,
                0);

            Performance.App.Stop(IxsalinImagePerformanceSections.CreateImage);

            //Set the setting editor if it fits.
            if (settingsEditor != null)
            {
                // Runs after the read, so the editor gets the settings for the entry after the
                // cursor through GetNextSettingsFile. The SetExposureSettings and
                // SetStackingSettings flags are passed straight through.
                settingsEditor.SetFromFile(
                    pathManager.GetNextSettingsFile(),
                    setExposureSettings,
                    setStackingSettings);
            }

            return rawImage;
        }

        #endregion

        #region Control

        /// <summary>
        /// Returns true at once when already connected, and false when the folder is invalid.
        /// Otherwise it registers Cycle as a repeating task and fills in fixed details.
        /// </summary>
        public bool Connect()
        {
            if (IsConnected.Value) return true;
            if (!imageDirectory.IsValid.Value)
                return false;

            Timing.AddRepeat(Cycle, "DemoCam-Cycle");

            //Populate details with fake data.
            details.Protocol = 666;
            details.Manufacturer = "Ixsalin";
            details.Description = "Demo Cam";

            SetStatus(CameraStatus.Standby);

            return true;
        }

        /// <summary>
        /// Undoes Connect: it stops the Cycle repeat, resets the details and reports NotConnected.
        /// </summary>
        public void Disconnect()
        {
            if (!IsConnected.Value) return;

            Timing.Remove(Cycle);

            details.Reset();
            SetStatus(CameraStatus.NotConnected);
        }

        public void Reconnect()
        {
            //Does nothing.
        }

        /// <summary>
        /// Handles one request at a time; a call made while waiting is ignored and keeps the first
        /// start time.
        /// </summary>
        public void TakeImage(IExposureParams exposureParams)
        {
            if (isWaitingForImage) return;

            exposureTime = exposureParams.ExposureTime;
            isWaitingForImage = true;
            imageStartTime = DateTime.Now;
            SetStatus(CameraStatus.TakingImage);
        }

        public void CancelImage()
        {
            SetStatus(CameraStatus.Standby);
            isWaitingForImage = false;
        }

        /// <summary>
        /// AssertConnected is called even though the path change also triggers it. Connect and
        /// Disconnect return early when already in the target state, so the repeated call changes
        /// nothing.
        /// </summary>
        public void SetImageDirectory(string dir)
        {
            imageDirectory.Path.Value = dir;
            AssertConnected();
        }

        /// <summary>
        /// Produces the current entry straight away, without advancing and without the exposure
        /// wait. It leaves isWaitingForImage alone, so a pending TakeImage is still served by
        /// Cycle.
        /// </summary>
        private void OnManualFileChange(object sender, EventArgs e)
        {
            //Has it been overriden?
            if (!IsOn)
                return;

            if (!IsConnected.Value)
                return;

            //Generate the image ourselves.
            Performance.App.Start(IxsalinImagePerformanceSections.NewImageTotal);

            string file;
            if (!pathManager.TryGetCurrentFitFile(out file))
                return;

            IRawImage rawImage = GenerateRawImage(file);
            if (rawImage != null)
            {
                FireImageGenerated(rawImage);
            }

            Performance.App.Stop(IxsalinImagePerformanceSections.NewImageTotal);
            Performance.App.FireUpdated();
        }

        #endregion

        #region Edit Methods

        private void AssertConnected()
        {
            if (imageDirectory.IsValid.Value)
            {
                Connect();
            }
            else
            {
                Disconnect();
            }
        }

        public void SetSettingsEditor(ISettingEditor settingsEditor)
        {
            this.settingsEditor = settingsEditor;
        }

        #endregion

        #region ToString

        public override string ToString()
        {
            return Name;
        }

        #endregion

        #region ICamera Members

        public bool IsOn { get; set; }

        public IExposureParams ExposureParams
        {
            get
            {
                return null;
            }
        }

        public string Name
        {
            get { return DemoCamName; }
        }

        public string SerialNumber
        {
            get { return DemoCamSerial; }
        }

        public CameraType Type
        {
            get { return CameraType.Demo; }
        }

        public int DeviceNumber
        {
            get { return -1; }
        }

        public ICameraDetails Details
        {
            get { return details; }
        }

        #endregion

        #region IDemoCamEditor Members

        public IIxsalinDirectory ImageDirectory
        {
            get { return imageDirectory; }
        }

        public string CurrentDirectory
        {
            get { return pathManager.GetCurrentFolder(); }
        }

        public string NextDirectory
        {
            get { return pathManager.GetNextFolder(); }
        }

        public bool SaveRawData
        {
            get
            {
                return saveRawData;
            }
            set
            {
                saveRawData = value;
            }
        }

        public bool SetExposureSettings
        {
            get
            {
                return setExposureSettings;
            }
            set
            {
                setExposureSettings = value;
            }
        }

        public bool SetStackingSettings
        {
            get
            {
                return setStackingSettings;
            }
            set
            {
                setStackingSettings = value;
            }
        }

        public bool IgnoreExposureTime
        {
            get
            {
                return ignoreExposureTime;
            }
            set
            {
                ignoreExposureTime = value;
            }
        }

        public bool IsBinning
        {
            get
            {
                return isBinning;
            }
            set
            {
                isBinning = value;
            }
        }

        public IReplayControl ReplayControl
        {
            get { return pathManager; }
        }

        public ICoolingControl CoolingControl
        {
            get;
            private set;
        }

        public IGuiderControl GuiderControl
        {
            get
            {
                return GuiderControls.Empty;
            }
        }

        #endregion
    }
}
