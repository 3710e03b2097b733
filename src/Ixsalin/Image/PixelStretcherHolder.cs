/*
 * Presents the IPixelStretcher members through holder objects that can be pointed at another
 * stretcher's members or cleared, so one holder stands for whichever stretcher was last given to
 * Set. Set switches every holder together and then raises ValuesUpdated with a PixelStretcherInfo
 * built from the new source.
 */
using Ixsalin.Core;
namespace Ixsalin.Image
{
    public class PixelStretcherHolder : IPixelStretcher
    {
        SmartRangeIntHolder black;
        SmartRangeIntHolder white;
        SmartRangeIntHolder gray;
        SmartSettableHandlerHolder<bool> autoRange;
        SmartSettableHandlerHolder<AutoRangeCalculatorType> autoRangeType;
        SmartRangeDoubleHolder nmrSD;
        SmartSettableHandlerHolder<bool> boundToRange;
        SmartFunctionHolder<IPixelStretcherInfo> valuesUpdated;

        /// <summary>
        /// Starts unattached, with AutoRange false, AutoRangeType FullRange and BoundToRange false
        /// as the holders' initial values.
        /// </summary>
        public PixelStretcherHolder()
        {
            this.black = new SmartRangeIntHolder();
            this.white = new SmartRangeIntHolder();
            this.gray = new SmartRangeIntHolder();

            this.autoRange = new SmartSettableHandlerHolder<bool>(false);
            this.autoRangeType = new SmartSettableHandlerHolder<AutoRangeCalculatorType>(AutoRangeCalculatorType.FullRange);

            this.nmrSD = new SmartRangeDoubleHolder();
            this.boundToRange = new SmartSettableHandlerHolder<bool>(false);

            this.valuesUpdated = new SmartFunctionHolder<IPixelStretcherInfo>(null);
        }

        /// <summary>
        /// Same as the default constructor followed by Set, so a null argument leaves every holder
        /// cleared.
        /// </summary>
        public PixelStretcherHolder(IPixelStretcher pixelStretcher)
            : this()
        {
            Set(pixelStretcher);
        }

        /// <summary>
        /// With null, every holder is cleared. Otherwise each holder takes the matching member of
        /// the given stretcher, including its ValuesUpdated, before the update is fired through
        /// this object's own valuesUpdated.
        /// </summary>
        public void Set(IPixelStretcher pixelStretcher)
        {
            if (pixelStretcher == null)
            {
                this.black.Clear();
                this.white.Clear();
                this.gray.Clear();
     
                this.autoRange.Clear();
                this.autoRangeType.Clear();

                this.nmrSD.Clear();
                this.boundToRange.Clear();

                this.valuesUpdated.Clear();
            }
            else
            {
                this.black.SetFrom(pixelStretcher.Black);
                this.white.SetFrom(pixelStretcher.White);
                this.gray.SetFrom(pixelStretcher.Gray);

                this.autoRange.SetHandler(pixelStretcher.AutoRange);
                this.autoRangeType.SetHandler(pixelStretcher.AutoRangeType);

                this.nmrSD.SetFrom(pixelStretcher.NmrSD);
                this.boundToRange.SetHandler(pixelStretcher.BoundToRange);

                this.valuesUpdated.Set(pixelStretcher.ValuesUpdated);
            }

            // Reached on both branches, including right after clearing.
            this.valuesUpdated.FireUpdated(new PixelStretcherInfo(pixelStretcher));
        }

        public ISmartFunction<IPixelStretcherInfo> ValuesUpdated
        {
            get
            {
                return valuesUpdated;
            }
        }

        public ISmartRangeInt Black
        {
            get
            {
                return black;
            }
        }

        public ISmartRangeInt White
        {
            get
            {
                return white;
            }
        }

        public ISmartRangeInt Gray
        {
            get
            {
                return gray;
            }
        }

        public ISetableSmartHandler<bool> AutoRange
        {
            get
            {
                return autoRange;
            }
        }

        public ISetableSmartHandler<AutoRangeCalculatorType> AutoRangeType
        {
            get
            {
                return autoRangeType;
            }
        }

        public ISmartRangeDouble NmrSD
        {
            get
            {
                return nmrSD;
            }
        }

        public ISetableSmartHandler<bool> BoundToRange
        {
            get
            {
                return boundToRange;
            }
        }
    }
}
