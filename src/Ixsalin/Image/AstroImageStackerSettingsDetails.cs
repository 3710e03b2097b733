/*
 * Holds the image stacking settings as observable handlers and ranges, each seeded from the public
 * default constants below. A static table of FWHM rejection levels is built once, and every
 * instance's rejection-level range is built from a copy of it. The copy constructor and SetFrom
 * copy only current values into this instance's existing handlers. Anything already listening to
 * this instance therefore keeps its subscriptions and sees the new values.
 */
using System.Reflection;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public class AstroImageStackerSettingsDetails : BaseTimeListener, IAstroImageStackerSettingsDetails
    {
		public const bool StackImageDefault = false;
		public const bool InfiniteStackingDefault = true;
		public const int StackLimitMinDefault = 0;
		public const int StackLimitMaxDefault = 10;
		public const int StackLimitValueDefault = 1;
		public const int StackLimitIncDefault = 1;
		public const bool AddQToFWHMDefault = true;
		public const bool RejectFWHMDefault = false;
		public const bool AutoResetStackDefault = false;
        public const bool UseImageAlignerDefault = true;
        public const DebayerMode DebayerModeDefault = Ixsalin.Image.DebayerMode.Normal;
        public const PixelCombineType PixelCombineTypeDefault = Ixsalin.Image.PixelCombineType.SigmaThrow;
        public const ImageCombineFailType ImageCombineFailTypeDefault = Ixsalin.Image.ImageCombineFailType.KeepNewer;

        /// <summary>
        /// The selectable FWHM rejection levels: tenths below 10, then half steps from 10.5 up to
        /// and including 20. The static constructor fills it once, and each instance takes its own
        /// array from it through CreateArray.
        /// </summary>
        public static IArray<double> FWHMRejectionValues;

        static AstroImageStackerSettingsDetails()
        {
            SimpleArray<double> arr = new SimpleArray<double>();
            // Adding 0.1 over and over drifts in binary floating point. Each entry is therefore
            // recomputed from 10 * v through Equation.ClosestInt and scaled back by 0.1, which
            // ties it to a whole count of tenths rather than to the drifting sum.
            for (double v = 0.1; v < 10; v += 0.1)
            {
                arr.Add(0.1 * (Equation.ClosestInt(10 * v)), true);
            }
            // Steps of 0.5 are exact in binary, so no correction is needed here: 10.5, 11, 11.5
            // and so on through 20.
            for (double v = 10.5; v <= 20; v+=0.5)
            {
                arr.Add(v, true);
            }
            FWHMRejectionValues = arr;
        }

        /// <summary>
        /// timing may be null and is passed straight to the base listener. Every setting gets a
        /// fresh handler, so separate instances never share state.
        /// </summary>
        public AstroImageStackerSettingsDetails(ITimingHelper timing = null)
            : base(timing)
		{
            StackImage = new SmartHandler<bool>(StackImageDefault);
            InfiniteStacking = new SmartHandler<bool>(InfiniteStackingDefault);
            // The arguments are minimum, maximum, starting value and increment: a stack limit from
            // 0 to 10 in steps of 1, starting at 1.
            StackLimit = SmartRangeInt.CreateLinear(StackLimitMinDefault, StackLimitMaxDefault, StackLimitValueDefault, StackLimitIncDefault);
            AddQToFWHM = new SmartHandler<bool>(AddQToFWHMDefault);
            RejectFWHM = new SmartHandler<bool>(RejectFWHMDefault);
            FWHMRejectionLevel = SmartRangeDouble.CreateList(FWHMRejectionValues.CreateArray());
            // The rejection level starts at 10, not at a named default constant. It is set through
            // the range's inner value handler after the range is built from the list.
            FWHMRejectionLevel.Value.Value = 10;
            AutoResetStack = new SmartHandler<bool>(AutoResetStackDefault);
            UseImageAligner = new SmartHandler<bool>(UseImageAlignerDefault);
            DebayerMode = new SmartHandler<DebayerMode>(DebayerModeDefault);
            PixelCombineType = new SmartHandler<PixelCombineType>(PixelCombineTypeDefault);
            ImageCombineFailType = new SmartHandler<ImageCombineFailType>(ImageCombineFailTypeDefault);
        }

        /// <summary>
        /// Runs the default constructor first, so no timing helper is passed and every handler
        /// exists before SetFrom writes into it.
        /// </summary>
        public AstroImageStackerSettingsDetails(IAstroImageStackerSettingsDetails details)
            : this()
		{
            SetFrom(details);
		}

        /// <summary>
        /// Copies each value, and for ranges the inner Value.Value, instead of replacing handler
        /// objects, whose setters are private. A null details throws on the first access.
        /// </summary>
        public void SetFrom(IAstroImageStackerSettingsDetails details)
        {
            this.StackImage.Value = details.StackImage.Value;
            this.InfiniteStacking.Value = details.InfiniteStacking.Value;
            this.StackLimit.Value.Value = details.StackLimit.Value.Value;
            this.AddQToFWHM.Value = details.AddQToFWHM.Value;
            this.RejectFWHM.Value = details.RejectFWHM.Value;
            this.FWHMRejectionLevel.Value.Value = details.FWHMRejectionLevel.Value.Value;
            this.AutoResetStack.Value = details.AutoResetStack.Value;
            this.UseImageAligner.Value = details.UseImageAligner.Value;
            this.DebayerMode.Value = details.DebayerMode.Value;
            this.PixelCombineType.Value = details.PixelCombineType.Value;
            this.ImageCombineFailType.Value = details.ImageCombineFailType.Value;
        }

		public ISetableSmartHandler<bool> StackImage
		{
			get;
			private set;
		}

		public ISetableSmartHandler<bool> InfiniteStacking
		{
			get;
			private set;
		}

		public ISmartRangeInt StackLimit
		{
			get;
			private set;
		}

		public ISetableSmartHandler<bool> AddQToFWHM
		{
			get;
			private set;
		}

		public ISetableSmartHandler<bool> RejectFWHM
		{
			get;
			private set;
		}

		public ISmartRangeDouble FWHMRejectionLevel
		{
			get;
			private set;
		}

		public ISetableSmartHandler<bool> AutoResetStack
		{
			get;
			private set;
		}

        public ISetableSmartHandler<bool> UseImageAligner
        {
            get;
            private set;
        }

        public ISetableSmartHandler<DebayerMode> DebayerMode
        {
            get;
            private set;
        }

        public ISetableSmartHandler<PixelCombineType> PixelCombineType
        {
            get;
            private set;
        }

        public ISetableSmartHandler<ImageCombineFailType> ImageCombineFailType
        {
            get;
            private set;
        }
    }
}
