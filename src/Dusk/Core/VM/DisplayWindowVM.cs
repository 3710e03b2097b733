/*
 * Builds settings editors for one imager's display: its image control settings, the image settings
 * and the histogram settings, each with visibility rules attached. NmrSD and BoundToRange appear
 * only for MeanSD auto-ranging, Quality is always hidden, and the colour options follow whether
 * the latest pre-filtered image is colour. A pixel-value flag is also held here for other windows
 * to observe.
 */
using System;
using Ixsalin.Core;
using Ixsalin.Core.VM;
using Ixsalin.Image;
using Dusk.Core.Model;
using Ixsalin.Core.Control;

namespace Dusk.Core.VM
{
    public class DisplayWindowVM : IxsalinWindowVMBase, SettingsVM
    {
        private IImageControlSettings imageControlSettings;

        private ISetableSmartHandler<bool> showPixelValue;

        private ISetableSmartHandler<bool> hasColour;

        public DisplayWindowVM(string name, IImager imager, IImageSettings imageSettings, IImageFilter imageFilter, IHistogramSettings histSettings, IButtonImageManager imageManager, string title)
            : base(name)
        {
            this.imageControlSettings = imager.ImageControlSettings;
            this.ImageSettings = new SettingsEditor(imageSettings, true);

            this.HistSettings = new SettingsEditor(histSettings, true);
            this.Title = title;

            this.ButtonImageManager = imageManager;
            // Evaluated each time visibility is checked, so it follows later setting changes. For
            // example, AutoRange on with AutoRangeType MeanSD shows NmrSD and BoundToRange, and
            // any other type hides them.
            Func<bool> nmrVisibility = () => imageSettings.AutoRange.Value && imageSettings.AutoRangeType.Value == AutoRangeCalculatorType.MeanSD;

            this.SettingsEditor = new SettingsEditor(imageControlSettings, true);

            this.SettingsEditor.SetVisibilityFunction(() => imageControlSettings.SubFrameMode);
            this.ImageSettings.SetVisibilityFunction("NmrSD", nmrVisibility);
            this.ImageSettings.SetVisibilityFunction("BoundToRange", nmrVisibility);
            this.SettingsEditor.SetVisibilityFunction("Quality", SmartHandler.AlwaysFalse);

            // Created before the three colour visibility rules below take it as their condition.
            // It starts false, so those settings stay hidden until a colour image arrives.
            hasColour = new SmartHandler<bool>(false);
            this.AddListen<IPreFilteredImage>(imageFilter.PreFilterImage, this.OnPreFilterImage);
            this.ImageSettings.SetVisibilityFunction("Saturation", hasColour);
            this.ImageSettings.SetVisibilityFunction("Brightness", hasColour);
            this.ImageSettings.SetVisibilityFunction("ColourBalType", hasColour);

            showPixelValue = new SmartHandler<bool>(false);
        }

        /// <summary>
        /// A null image, a null inner image or any non-colour type sets hasColour to false, so
        /// colour-only settings hide again after a monochrome frame.
        /// </summary>
        private void OnPreFilterImage(IPreFilteredImage image)
        {
            if (image != null && image.Image != null && image.Image.Type == ImageType.Colour)
                hasColour.Value = true;
            else
                hasColour.Value = false;
        }

        public void Shutdown()
        {
            base.Shutdown();

            this.SettingsEditor.Shutdown();
            this.ImageSettings.Shutdown();
        }

        public SettingsEditor HistSettings { get; private set; }

        public SettingsEditor ImageSettings { get; private set; }

        public SettingsEditor SettingsEditor { get; private set; }
        public ISmartHandler<bool> ShowPixelValue { get { return showPixelValue; } }

        public string Title { get; private set; }

        public bool PixelValue
        {
            get
            {
                return showPixelValue.Value;
            }
            set
            {
                this.showPixelValue.Value = !this.showPixelValue.Value;
            }
        }

        public IButtonImageManager ButtonImageManager
        {
            get; private set;
        }

        public ButtonType LAI { get { return ButtonType.LeftArrowDown; } }
        public ButtonType RAI { get { return ButtonType.RightArrowDown; } }
    }
}
