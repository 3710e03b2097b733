/*
 * Exposes image display settings that belong to the pixel stretcher, colour balance and saturation
 * parts of an image filters editor. Reading or writing a setting therefore acts on those filters'
 * handlers. SetFrom pushes stored values from a details object into those shared handlers.
 */
using System.Reflection;
using Ixsalin.Core;
using Ixsalin.Core.Control;

namespace Ixsalin.Image
{
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public class ImageSettings : IImageSettings
    {
        /// <summary>
        /// The handlers are taken from imageFilters as they are returned; none is created here.
        /// </summary>
        public ImageSettings(IImageFiltersEditor imageFilters)
        {
            AutoRange = imageFilters.PixelStretcher.AutoRange;
            AutoRangeType = imageFilters.PixelStretcher.AutoRangeType;
            BoundToRange = imageFilters.PixelStretcher.BoundToRange;
            NmrSD = imageFilters.PixelStretcher.NmrSD;

            ColourBalType = imageFilters.ColourBalance.ColourBalanceType;
            
            Saturation = imageFilters.Saturation.Saturation;
            Brightness = imageFilters.Saturation.Brightness;            
        }


        /// <summary>
        /// Writes values, not handlers. For ranges it writes the inner Value.Value, so the range
        /// limits stay as the filters defined them. A null details throws on the first access.
        /// </summary>
        public void SetFrom(IImageSettingsDetails details)
        {
			this.AutoRange.Value = details.AutoRange.Value;
			this.AutoRangeType.Value = details.AutoRangeType.Value;
			this.BoundToRange.Value = details.BoundToRange.Value;
			this.NmrSD.Value.Value = details.NmrSD.Value.Value;
			this.ColourBalType.Value = details.ColourBalType.Value;
			this.Saturation.Value.Value = details.Saturation.Value.Value;
			this.Brightness.Value.Value = details.Brightness.Value.Value;
        }

		public ISetableSmartHandler<bool> AutoRange
		{
			get; private set;
		}

		public ISetableSmartHandler<AutoRangeCalculatorType> AutoRangeType
		{
			get; private set;
		}

		public ISetableSmartHandler<bool> BoundToRange
		{
			get; private set;
		}

		public ISmartRangeDouble NmrSD
		{
			get; private set;
		}


		public ISetableSmartHandler<AutoColourBalanceCalculatorType> ColourBalType
		{
			get; private set;
		}

		public ISmartRangeInt Saturation
 		{
			get; private set;
		}

		public ISmartRangeInt Brightness
		{
			get; private set;
		}
    }
}
