/*
 * Saves each incoming image as a FITS file into a root directory, but only while auto-save is on
 * and that directory is valid. Subclasses can then save matching details afterwards. SaveImage
 * stores the time stamp it used in a field, and the root directory's update handler stores a
 * Settings subfolder path. SaveDetails passes both values to the overridable DoSaveDetails. It
 * does nothing until a directory update and an image save have each happened.
 */
using System;
using System.Linq.Expressions;

using Ixsalin.Core;
using Ixsalin.Core.Control;


namespace Ixsalin.Image
{
    public class AutoSaverBase : IAutoSaverEditor, IAutoSaver
    {
        IxsalinDirectory rootDirectory;

        string currentDir;
        string settingsDir;
        string timeString;
        IFITSSettings fitsSettings;

        public AutoSaverBase()
        {
            IsAutoSave = new SmartHandler<bool>(false);

            rootDirectory = new IxsalinDirectory();
            
            rootDirectory.Updated += OnRootDirectoryUpdated;
        }

        public void SetFITSSettings(IFITSSettings fitsSettings)
        {
            this.fitsSettings = fitsSettings;
        }

        public void SaveImage(IImageDetails details, IPixelList rawPixels, bool? isColour )
        {
            if (!CanAutoSave)
            {
                return;
            }

            DateTime now = DateTime.Now;
            // The root path is read at every save, so a change of directory takes effect with the
            // next image.
            currentDir = rootDirectory.Path.Value;
            
            Performance.App.TimeAction(IxsalinImagePerformanceSections.AutoSaveRawData, () =>
            {
                FITSHeader header = new FITSHeader(details, isColour, false);

                // Kept in a field so that a later SaveDetails call gets the same stamp as the last
                // saved image.
                timeString = Tools.GetDateTimeStringForFile(now);

                // Falls back to "Image" when no FITS settings were given or the prefix option is
                // off, giving names such as "Image <time>.fit".
                string prefix = "Image";
                if (fitsSettings != null)
                {
                    if (fitsSettings.UseFilePrefix.Value)
                    {
                        prefix = fitsSettings.FilePrefix.Value;
                    }
                }
                string name = string.Format("{0} {1}.fit", prefix, timeString);

                FITSParser.SaveFitsFile(System.IO.Path.Combine(currentDir, name), header, rawPixels, false);

            });
        }

        public void SaveDetails()
        {
            if (!CanAutoSave)
            {
                return;
            }

            if (string.IsNullOrEmpty(settingsDir))
            {
                return;
            }

            if (string.IsNullOrEmpty(timeString))
            {
                return;
            }

            DoSaveDetails(settingsDir, timeString);
        }

        /// <summary>
        /// Empty here; an override receives the Settings subfolder and the stamp of the last saved
        /// image.
        /// </summary>
        protected virtual void DoSaveDetails(string dir, string timeString)
        {
        }

        bool CanAutoSave
        {
            get
            {
                return IsAutoSave.Value && rootDirectory.IsValid.Value;
            }
        }

        /// <summary>
        /// Runs on every root directory update, so settingsDir always tracks the Settings subfolder
        /// of the current root.
        /// </summary>
        void OnRootDirectoryUpdated()
        {
            rootDirectory.CreateSubDirectory("Settings", out settingsDir);
        }

        public ISetableSmartHandler<bool> IsAutoSave { get; private set; }

        public IIxsalinDirectory Directory
        {
            get
            {
                return rootDirectory;
            }
        }
    }
}
