/*
 * Stores image display settings in handlers of its own with fixed defaults, tied to no filter. It
 * can be passed to ImageSettings.SetFrom, and it can be filled from live settings through the copy
 * constructor.
 */
using System.Reflection;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public class ImageSettingsDetails : IImageSettingsDetails
    {
		/// <summary>
		/// Defaults: auto range off with the Medium calculator, bound to range on, colour balance
		/// from ColourBalance's default constant, and saturation and brightness neutral at 0.
		/// </summary>
		public ImageSettingsDetails()
		{
            AutoRange = new SmartHandler<bool>(false);
            AutoRangeType = new SmartHandler<AutoRangeCalculatorType>(AutoRangeCalculatorType.Medium);
            // The arguments are minimum, maximum, start and step: from 0.1 to 10, starting at 2.5,
            // in steps of 0.1.
            NmrSD = SmartRangeDouble.CreateLinear(0.1, 10, 2.5, 0.1);
            BoundToRange = new SmartHandler<bool>(true);
            ColourBalType = new SmartHandler<AutoColourBalanceCalculatorType>(ColourBalance.ColourBlanceTypeDefault);
            // Both sliders run from -100 to 100 in whole steps, starting at 0.
            Saturation = SmartRangeInt.CreateLinear(-100, 100, 0, 1);
            Brightness = SmartRangeInt.CreateLinear(-100, 100, 0, 1);
        }

        /// <summary>
        /// The default constructor runs first, so every handler exists before SetFrom copies values
        /// into it.
        /// </summary>
        public ImageSettingsDetails(IImageSettings details)
            : this()
		{
            SetFrom(details);
		}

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

		public ISmartRangeDouble NmrSD
		{
			get; private set;
		}

		public ISetableSmartHandler<bool> BoundToRange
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
