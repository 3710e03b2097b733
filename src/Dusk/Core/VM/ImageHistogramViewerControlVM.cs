/*
 * Offers four single-choice toggles (black and white, red, green and blue) for the histogram
 * viewer's channel mode. Each toggle's on action calls SetMode, which writes the control's Mode
 * and sets the toggles so only the matching one is on. The view also gets the control's
 * colour-image flag and its offset and stretch ranges.
 */
using System;
using Ixsalin.Core;
using Ixsalin.Image.Control;

namespace Dusk.Core.VM
{
    public class ImageHistogramViewerControlVM : VMBaseCore
    {
        IImageHistogramViewerControl control;

        private SmartToggle goBlackWhite;
        private SmartToggle goRed;
        private SmartToggle goGreen;
        private SmartToggle goBlue;

        public ImageHistogramViewerControlVM(IImageHistogramViewerControl control) : base(null)
        {
            this.control = control;

            goBlackWhite = new SmartToggle(new SmartAction(() => { SetMode(ImageHistogramViewerMode.BlackWhite); }, null), string.Empty, SmartAction.Empty, String.Empty);
            goRed = new SmartToggle(new SmartAction(() => { SetMode(ImageHistogramViewerMode.Red); }, null), string.Empty, SmartAction.Empty, String.Empty);
            goGreen = new SmartToggle(new SmartAction(() => { SetMode(ImageHistogramViewerMode.Green); }, null), string.Empty, SmartAction.Empty, String.Empty);
            goBlue = new SmartToggle(new SmartAction(() => { SetMode(ImageHistogramViewerMode.Blue); }, null), string.Empty, SmartAction.Empty, String.Empty);

            // Runs after all four toggles exist, because SetMode sets each of them. The viewer
            // starts in black and white mode.
            this.SetMode(ImageHistogramViewerMode.BlackWhite);

            // Mode and ShowControl are refreshed from the control's Mode and HasColourImage
            // handlers.
            this.AddFireChange(this.control.Mode, () => this.Mode);
            this.AddFireChange(this.control.HasColourImage, () => this.ShowControl);

        }

        /// <summary>
        /// For example, Red writes Red to the control and leaves GoRed on and the other three off.
        /// </summary>
        private void SetMode(ImageHistogramViewerMode mode)
        {
            control.Mode.Value = mode;
            goBlackWhite.SetIsOn(mode == ImageHistogramViewerMode.BlackWhite);
            goRed.SetIsOn(mode == ImageHistogramViewerMode.Red);
            goGreen.SetIsOn(mode == ImageHistogramViewerMode.Green);
            goBlue.SetIsOn(mode == ImageHistogramViewerMode.Blue);
        }

        public ImageHistogramViewerMode Mode
        {
            get { return control.Mode.Value; }
            set { control.Mode.Value = value; }
        }

        public bool ShowControl { get { return control.HasColourImage.Value; } }

        public bool IgnoreZero
        {
            get { return control.IgnoreZero; }
        }
    
        public ISmartToggle GoBlackWhite { get { return this.goBlackWhite; } }
        public ISmartToggle GoRed { get { return this.goRed; } }
        public ISmartToggle GoGreen { get { return this.goGreen; } }
        public ISmartToggle GoBlue { get { return this.goBlue; } }

        public ISmartRangeDouble Offset { get { return control.Offset; } }
        public ISmartRangeDouble Stretch { get { return control.Stretch; } }
    }
}
