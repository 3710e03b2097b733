/*
 * Lets a user browse the .fit files of a replay folder by number, keeping the image at the chosen
 * position and the one after it loaded. A path change lists the files, loads the first two and
 * resets the one-based File range to cover them. A change of File then reloads the pair. Both
 * loads read through a memory-mapped reader into one shared pixel list, using the current colour
 * mode and binning flag.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class DemoCamReplayControl : BaseListener, IDemoCamReplayControl
    {
        #region Constructor

        public DemoCamReplayControl(
            ITimingHelper timing,
            IIxsalinMemoryMappedFileFactory mmfFactory)
        {
            this.timing = timing;

            this.file = new SmartRangeIntHolder();
            this.image = new SmartHandler<IRawImage>();
            this.nextImage = new SmartHandler<IRawImage>();

            ReplayDir = new IxsalinDirectory();
            fitsReader = new FITSReader(HotPixelRemoversMono.WalkingGrid, new Debayer(null));

            isUpdating = false;

            // Without a memory-mapped file factory, the pixel list is a plain in-memory one.
            if (mmfFactory == null)
            {
                this.pixelList = new PixelList();
            }
            else
            {
                this.pixelList = new MemoryMappedPixelList(mmfFactory, "DemoCamReplayControl");
            }

            //Create commands.
            GoBack10 = new SmartAction(new Action(() => { file.Value.Value -= 10; }));
            GoForward10 = new SmartAction(new Action(() => { file.Value.Value += 10; }));
            GoToStart = new SmartAction(new Action(() => { file.Value.Value = file.Min.Value; }));
            GoToEnd = new SmartAction(new Action(() => { file.Value.Value = file.Max.Value; }));
            StartStopImage = new SmartToggle(OnStartImage, "Start", OnStopImage, "Stop");
            ColourMode = new SmartHandler<CameraColourMode>(CameraColourMode.CameraDefault);
            IsBinning = new SmartHandler<bool>(false);
            
            //Add Listen
            AddListen(file.Value, OnFileUpdated);
            AddListen(ReplayDir.Path, OnPathUpdated);
        }

        #endregion

        #region Variables

        //fields
        private ITimingHelper timing;

        //Image
        private SmartRangeIntHolder file;
        private FITSReader fitsReader;
        private IPixelListEditor pixelList;
        /// <summary>
        /// True while OnPathUpdated resets the File range, so the value changes this causes are not
        /// handled as a user selection.
        /// </summary>
        private bool isUpdating;

        //Images
        private SmartHandler<IRawImage> image;

        private SmartHandler<IRawImage> nextImage;

        private string[] files = null;

        #endregion

        #region Private Methods

        private void OnPathUpdated()
        {
            this.files = IxsalinDirectoryHelper.GetFilesByName(ReplayDir.Path.Value, "*.fit");
            image.Value = null;
            
            isUpdating = true;
            switch (files.Length)
            {
                case 0:
                    nextImage.Value = null;
                    image.Value = null;
                    file.SetFrom(null);
                    break;
                case 1:
                    {
                        //Make the next and the current the first file.
                        nextImage.Value = image.Value;
                        image.Value = LoadImage(files[0]);
                        file.SetFrom(SmartRangeInt.CreateLinear(1, 1, 1, 1));
                        break;
                    }
                default:
                    {
                        //Load the first two files.
                        nextImage.Value = LoadImage(files[1]);
                        image.Value = LoadImage(files[0]);
                        
                        int max = files.Length;
                        file.SetFrom(SmartRangeInt.CreateLinear(1, max, 1, 1));
                        break;
                    }
            }
            isUpdating = false;
        }

        /// <summary>
        /// File is one-based, so files[iCurrent - 1] is the image shown and files[iCurrent] is the
        /// one after. At the last position there is no later file, so both handlers get the last
        /// file. Example with 3 files: 2 shows files[1] and preloads files[2]; 3 sets both to
        /// files[2].
        /// </summary>
        private void OnFileUpdated()
        {
            if (isUpdating)
                return;

            int iCurrent = file.Value.Value;
            if (iCurrent == file.Max.Value)
            {
                //Set the image to the previous image.
                nextImage.Value = LoadImage(files[iCurrent - 1]);
                image.Value = nextImage.Value;
            }
            else
            {
                nextImage.Value = LoadImage(files[iCurrent]);
                image.Value = LoadImage(files[iCurrent - 1]);
            }
        }

        private void OnStartImage()
        {
        }

        private void OnStopImage()
        {
        }

        #endregion

        #region Image Loader

        /// <summary>
        /// Uses the same colour and binning rule as DemoCam and passes -1 as the exposure. The
        /// memory-mapped reader is shut down as soon as the image is read.
        /// </summary>
        private IRawImage LoadImage(string file)
        {
            //Read the image.
            ImageType imageType = ColourMode.Value == CameraColourMode.Colour ?
                ImageType.Colour :
                ImageType.Mono;

            if (IsBinning.Value)
                imageType = ImageType.Mono;

            fitsReader.DefaultType = imageType;

            IxsalinMemoryMappedFileReader mmfReader = new IxsalinMemoryMappedFileReader(file);
            var rawImage = fitsReader.ReadRawImage(mmfReader, pixelList, -1, 0, 0);
            mmfReader.Shutdown();
            
            return rawImage;
        }

        #endregion

        #region DemoCamReplayControl Members

        public IIxsalinDirectory ReplayDir
        {
            get;
            private set;
        }

        public ISmartRangeInt File
        {
            get { return file; }
        }

        public ISmartAction GoBack10 { get; private set; }

        public ISmartAction GoForward10 { get; private set; }

        public ISmartAction GoToStart { get; private set; }

        public ISmartAction GoToEnd { get; private set; }

        public ISmartHandler<IRawImage> Image
        {
            get { return image;}
        }

        public ISmartHandler<IRawImage> NextImage
        {
            get { return nextImage; }
        }

        public ISmartToggle StartStopImage { get; private set; }

        public ISetableSmartHandler<CameraColourMode> ColourMode { get; private set; }

        public ISetableSmartHandler<bool> IsBinning { get; private set; }

        #endregion
    }
}
