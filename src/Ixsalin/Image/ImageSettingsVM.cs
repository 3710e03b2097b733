/*
 * Decides which image settings the settings editor shows, using the current settings and the image
 * that reaches the filter. Each visibility rule is checked against live values, so fields appear
 * and disappear as settings or images change.
 */
using System;
using Ixsalin.Core;
using Ixsalin.Core.VM;
using Ixsalin.Core.Control;
using System.Linq.Expressions;

namespace Ixsalin.Image
{
    public class ImageSettingsVM : SettingsVMBase
    {
        public ImageSettingsVM(IImageSettings imageSettings, IImageFilter imageFilter)
            : base(imageSettings, true)
        {
            // NmrSD and BoundToRange apply only when auto range is on and uses the MeanSD
            // calculator. With auto range off, or with any other calculator, they are hidden.
            Func<bool> blackWhiteVisibilityCheck = () => imageSettings.AutoRange.Value && imageSettings.AutoRangeType.Value == AutoRangeCalculatorType.MeanSD;

            // Black and white levels are always hidden in this view.
            this.settingsEditor.SetVisibilityFunction("BlackLevel", () => false);
            this.settingsEditor.SetVisibilityFunction("WhiteLevel", () => false);
            this.settingsEditor.SetVisibilityFunction("AutoRangeType", () => imageSettings.AutoRange.Value);
            this.settingsEditor.SetVisibilityFunction("NmrSD", blackWhiteVisibilityCheck);
            this.settingsEditor.SetVisibilityFunction("BoundToRange", blackWhiteVisibilityCheck);
            this.settingsEditor.SetRangeControlDisplayType("NmrSD", RangeControlValueDisplayType.OneDP);

            // Starts false, so the colour-only settings stay hidden until the first colour image
            // arrives.
            ISetableSmartHandler<bool> hasColourImage = new SmartHandler<bool>(false);
			settingsEditor.SetVisibilityFunction("ColourBalType", hasColourImage);
			settingsEditor.SetVisibilityFunction("Saturation", hasColourImage);
			settingsEditor.SetVisibilityFunction("Brightness", hasColourImage);

			// Each new pre-filter image sets the flag. It is true only for a non-null colour
			// image, so a null or non-colour image hides the colour controls again.
			this.AddListen(imageFilter.PreFilterImage, (i) => hasColourImage.Value = i.Image != null && i.Image.Type == ImageType.Colour);
        }
    }
}
