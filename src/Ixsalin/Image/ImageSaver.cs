/*
 * Saves the latest pre-filter image to disk as JPEG, PNG, FIT or TIFF, with the options held in
 * smart handlers that a settings dialog edits. The Save action runs OnSave, which may show a file
 * dialog and then takes the final format from the chosen extension rather than from the FileType
 * setting. Except for FIT, the image can first be run through the current filters so the file
 * matches the screen. The image is then written through a shared memory-mapped buffer.
 * ImageSaverVM puts the Save action and a settings editor over the same saver for the dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ixsalin.Core;
using System.IO;
using Ixsalin.Core.Control;

namespace Ixsalin.Image
{
    #region VM

    public class ImageSaverVM : IxsalinDialogVM
    {
        public ImageSaverVM(IImageSaver imageSaver)
            : base("Save Image")
        {
            // Uses the saver's own Save action directly rather than wrapping it.
            this.Save = imageSaver.Save;

            this.Settings = new SettingsEditor(imageSaver, true);
        }

        public ISmartAction Save { get; private set; }

        public SettingsEditor Settings { get; private set; }
    }

    #endregion

    [System.Reflection.Obfuscation(Exclude = true, Feature = "renaming")]
    public class ImageSaver : BaseSimpleUpdatable, IImageSaver
    {
        private string appName;
        private string saveFile;
        private IImageFilter imageFilter;
        private ImageFilterPerformer imageFilterPerformer;
        private IIxsalinMemoryMappedFile fileBuffer;
        private SmartHandler<bool> hasImage;

        public ImageSaver(
            string appName,
            string dataDir,
            IImageFilter imageFilter,
            IIxsalinMemoryMappedFileFactory mmfFactory)
        {
            this.appName = appName;
            this.imageFilter = imageFilter;
            this.imageFilterPerformer = new ImageFilterPerformer(
                ImageFilterPerformerMode.CreateImage, 
                mmfFactory,
                true);

            // The settings path is ImageSaver.txt under the data folder's Settings directory; it
            // is registered with AddSaveFile at the end of the constructor.
            this.saveFile = Tools.CreateDirectoryForFile(
                Path.Combine(dataDir, "Settings", "ImageSaver.txt"));

            // One memory-mapped buffer is created here and reused by every save.
            this.fileBuffer = mmfFactory.Create("SaveFile.mmf");

            this.FileType = this.CreateSmartHandler<ImageSaveType>(ImageSaveType.JPEG);
            // Keeps the dialog filter in step with the chosen type.
            AddListen(this.FileType, OnFileTypeChange);

            this.FileTypeFilter = this.CreateSmartHandler<ImageSaveTypeFlags>(ImageSaveTypeFlags.JPEG);
            this.Mode = this.CreateSmartHandler<ImageSaverMode>(ImageSaverMode.AsOnScreen);
            // Built from FileType and the JPEG, PNG and TIFF types; OnSave ignores Mode for FIT
            // saves.
            this.ModeIsAllowed = this.CreateSmartBoolHandler<ImageSaveType>(this.FileType,
                ImageSaveType.JPEG,
                ImageSaveType.PNG,
                ImageSaveType.TIFF);

            this.Is8Bit = this.CreateSmartHandler<bool>(false);
            this.Is8BitAllowed = this.CreateSmartBoolHandler<ImageSaveType>(this.FileType,
                ImageSaveType.JPEG,
                ImageSaveType.PNG,
                ImageSaveType.TIFF);

            this.FileName = this.CreateSmartHandler<string>("Image");
            this.ShowDialog = this.CreateSmartHandler<bool>(true);

            this.hasImage = new SmartHandler<bool>(false);
            // hasImage follows whether the latest pre-filter image is non-null, and it is passed
            // together with OnSave when the action is created.
            this.Save = CreateSmartCancelAction(OnSave, this.hasImage);
            AddListen(imageFilter.PreFilterImage, OnPreFilterImage);

            AddSaveFile(saveFile, true);
        }

        private void OnPreFilterImage(IPreFilteredImage image)
        {
            this.hasImage.Value = image.Image != null;
        }

        /// <summary>
        /// Maps each known type to its single flag, so the dialog normally offers just one filter.
        /// Any other type leaves the filter unchanged.
        /// </summary>
        private void OnFileTypeChange()
        {
            switch(this.FileType.Value)
            {
                case ImageSaveType.JPEG:
                    this.FileTypeFilter.Value = ImageSaveTypeFlags.JPEG;
                    break;
                case ImageSaveType.PNG:
                    this.FileTypeFilter.Value = ImageSaveTypeFlags.PNG;
                    break;
                case ImageSaveType.FIT:
                    this.FileTypeFilter.Value = ImageSaveTypeFlags.FIT;
                    break;
                case ImageSaveType.TIFF:
                    this.FileTypeFilter.Value = ImageSaveTypeFlags.TIFF;
                    break;
            }
        }

        private string GetDefaultDir()
        {
            return Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.MyPictures),
                appName,
                "Images");
        }

        public void SetToFactorySettings()
        {
            this.FileType.Value = ImageSaveType.JPEG;
            this.FileTypeFilter.Value = ImageSaveTypeFlags.JPEG;
            this.Mode.Value = ImageSaverMode.AsOnScreen;
            this.Is8Bit.Value = false;
            this.FileName.Value = "Image";
            this.ShowDialog.Value = true;
        }

        /// <summary>
        /// Returns false when the dialog is cancelled. Otherwise it returns true once the save has
        /// been handed to PerformOnLatest. Without the dialog, FileName is used as it stands.
        /// </summary>
        private bool OnSave()
        {
            //Has a load of options... fun fun fun.
            string file = this.FileName.Value;

            //Open a dialog in case the person wants to select a different folder.
            if (this.ShowDialog.Value)
            {
                string defaultExtension = string.Empty,
                       defaultDirectory = string.Empty;


                // An unknown type leaves the extension empty, so no filter matches and iFilter
                // stays 1.
                switch (this.FileType.Value)
                {
                    case ImageSaveType.JPEG:
                        defaultExtension = ".jpg";
                        break;
                    case ImageSaveType.PNG:
                        defaultExtension = ".png";
                        break;
                    case ImageSaveType.FIT:
                        defaultExtension = ".fit";
                        break;
                    case ImageSaveType.TIFF:
                        defaultExtension = ".tif";
                        break;
                }

                //Create filters
                StringBuilder filters = new StringBuilder();
                // iDefaultFilter counts the filters as they are added, and iFilter records the
                // one-based position of the filter that matches the default extension. Example:
                // flags JPEG and FIT with type FIT give two filters and iFilter 2.
                int iDefaultFilter = 0;
                int iFilter = 1;

                if( (this.FileTypeFilter.Value & ImageSaveTypeFlags.JPEG) == ImageSaveTypeFlags.JPEG)
                {
                    filters.Append("|JPEG(*.jpg) | *.jpg");
                    iDefaultFilter++;
                    if (defaultExtension == ".jpg") iFilter = iDefaultFilter;
                }

                if ((this.FileTypeFilter.Value & ImageSaveTypeFlags.PNG) == ImageSaveTypeFlags.PNG)
                {
                    filters.Append("|PNG (*.png)|*.png");
                    iDefaultFilter++;
                    if (defaultExtension == ".png") iFilter = iDefaultFilter;
                }

                if ((this.FileTypeFilter.Value & ImageSaveTypeFlags.FIT) == ImageSaveTypeFlags.FIT)
                {
                    filters.Append("|FIT (*.fit)|*.fit");
                    iDefaultFilter++;
                    if (defaultExtension == ".fit") iFilter = iDefaultFilter;
                }

                if ((this.FileTypeFilter.Value & ImageSaveTypeFlags.TIFF) == ImageSaveTypeFlags.TIFF)
                {
                    filters.Append("|TIFF (*.tif)|*.tif");
                    iDefaultFilter++;
                    if (defaultExtension == ".tif") iFilter = iDefaultFilter;
                }


                // Drops the leading separator, so "|PNG (*.png)|*.png" becomes "PNG
                // (*.png)|*.png".
                if (filters.Length > 1) filters.Remove(0, 1);

                //Create directory
                string directory = Path.GetDirectoryName(file);
                // A bare name such as "Image" has no folder, and a path whose drive root does not
                // exist cannot be used. Both fall back to Pictures\appName\Images.
                if (string.IsNullOrEmpty(directory))
                {
                    directory = GetDefaultDir();
                }
                else if (!Directory.Exists(Path.GetPathRoot(directory)))
                {
                    directory = GetDefaultDir();
                }
                Tools.CreateDirectory(directory, false);

                //Show the dialog? 
                if (!IxsalinFileSelector.App.SelectFile(
                    this.FileName,
                    directory,
                    Path.GetFileNameWithoutExtension(file),
                    filters.ToString(),
                    iFilter)) return false;
            }

            //File has been updated now convert from filename to settings.
            file = this.FileName.Value;
            Tools.CreateDirectory(Path.GetDirectoryName(file), false);

            //What is our save type...
            ImageSaveType saveType = GetTypeFromExtension(Path.GetExtension(file));

            // The extension decides the format and overwrites FileType, so a name ending in .png
            // saves as PNG even when JPEG was selected.
            this.FileType.Value = saveType;
            
            //We are right we have a file name... Time to save.
            this.imageFilter.PreFilterImage.PerformOnLatest(preFilterImage =>
            {
                //Create an image.
                IImage image = preFilterImage.Image;

                //Save the image out.
                if(this.Mode.Value == ImageSaverMode.AsOnScreen && saveType != ImageSaveType.FIT)
                {
                    var imageInfo = new FilterInfo(
                        image,
                        new ImageFilterDetails(imageFilter.Filters),
                        false
                        );
                    
                    IImageFilterResult filteredImage = this.imageFilterPerformer.FilterImage(imageInfo);
                    image = filteredImage.PostFilter;
                }

                // Nothing is written when there is no image or the filters give no result.
                if (image != null)
                {
                    image.Save(
                        file,
                        this.fileBuffer,
                        saveType,
                        this.Is8Bit.Value);
                }
            });
            
            
            return true;
        }

        /// <summary>
        /// Matching ignores case. An unknown extension saves as FIT.
        /// </summary>
        private static ImageSaveType GetTypeFromExtension(string extension)
        {
            switch (extension == null ? null : extension.ToLowerInvariant())
            {
                case ".fit":
                    return ImageSaveType.FIT;
                case ".png":
                    return ImageSaveType.PNG;
                case ".jpg":
                case ".jpeg":
                    return ImageSaveType.JPEG;
                case ".tif":
                case ".tiff":
                    return ImageSaveType.TIFF;
            }

            return ImageSaveType.FIT;
        }

        #region IImageSaver Members

        public ISmartAction Save { get; private set; }

        public ISetableSmartHandler<ImageSaveType> FileType
        {
            get;
            private set;
        }

        public ISetableSmartHandler<ImageSaveTypeFlags> FileTypeFilter
        {
            get;
            private set;
        }

        public ISetableSmartHandler<ImageSaverMode> Mode
        {
            get;
            private set;
        }

        public ISmartHandler<bool> ModeIsAllowed { get; private set; }

        public ISetableSmartHandler<bool> Is8Bit
        {
            get;
            private set;
        }

        public ISmartHandler<bool> Is8BitAllowed { get; private set; }

        public ISetableSmartHandler<string> FileName
        {
            get;
            private set;
        }

        public ISetableSmartHandler<bool> ShowDialog
        {
            get;
            private set;
        }

        #endregion
    }
}
