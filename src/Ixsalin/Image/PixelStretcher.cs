/*
 * Holds the black, gray and white display stretch levels as linked integer ranges and keeps them
 * consistent. Moving black or white rescales gray to the same fraction of the span and narrows the
 * other ranges, so gray stays between black + 1 and white - 1. Levels can also come from one of
 * seven cached auto-range calculators, chosen by AutoRangeType and fed with the stats of the last
 * image given to SetAutoRangeValues. A manual change switches AutoRange off, while calculator
 * results are applied under isLocalUpdate so the handlers ignore them. Each accepted change ends
 * with one ValuesUpdated event carrying the three values.
 */
using Ixsalin.Core;
using System;
namespace Ixsalin.Image
{
    public class PixelStretcher : BaseListener, IPixelStretcherEditor
    {
        public const bool AutoRangeDefault = false;

        public const AutoRangeCalculatorType AutoRangeTypeDefault = AutoRangeCalculatorType.Medium;

        /// <summary>
        /// Stats and histogram of the most recent image, kept so that a newly selected calculator
        /// can run at once. Both are null until SetAutoRangeValues receives an image.
        /// </summary>
        IStats stats;
        IHistogram histogram;
        IAutoRangeCalculatorEditor autoRangeCalculator;
        
        // Sometimes we need to fire events to external users, rather than take them back again.
        // Eg, when we change via code the black, to maintain gray as a crosspoint, we also change white, and vice-versa.
        // If we get them back as well, we get two updates - can case problems at times.
        // So we need to ignore.
        bool isLocalUpdate;

        SmartRangeInt black;
        SmartRangeInt white;
        SmartRangeInt gray;

        SmartFunction<IPixelStretcherInfo> valuesUpdated;

        /// <summary>
        /// Public and mutable. Each new instance derives GrayLevelDefault from whatever the black
        /// and white defaults are at that moment.
        /// </summary>
        public static ushort BlackLevelDefault = 200;
        public static ushort WhiteLevelDefault = 65535;
        public static ushort GrayLevelDefault;

        /// <summary>
        /// One cached calculator per AutoRangeCalculatorType, reused whenever that type is selected
        /// again.
        /// </summary>
        AutoRangeCalculatorFullRange arFullRange;
        AutoRangeCalculatorFullRangeMinus arFullRangeMinus;
        AutoRangeCalculatorMeanSD arMeanSD;
        AutoRangeCalculatorMainPeak arMaxPeak;
        AutoRangeCalculatorPixelPercent arLow;
        AutoRangeCalculatorPixelPercent arMedium;
        AutoRangeCalculatorPixelPercent arHigh;

        public PixelStretcher()
        {
            // With the defaults, 200 + (65535 - 200) / 2 in integer arithmetic gives 32867.
            GrayLevelDefault = (ushort)(BlackLevelDefault + ((WhiteLevelDefault - BlackLevelDefault) / 2));

            // Black may range from 200 to 65533 and white from 202 to 65535, leaving gray room
            // between them at 201 to 65534.
            black = SmartRangeInt.CreateLinear(BlackLevelDefault, WhiteLevelDefault - 2, BlackLevelDefault, 1);
            white = SmartRangeInt.CreateLinear(BlackLevelDefault + 2, WhiteLevelDefault, WhiteLevelDefault, 1);
            gray = SmartRangeInt.CreateLinear(BlackLevelDefault + 1, WhiteLevelDefault - 1, GrayLevelDefault, 1);

            AutoRange = new SmartHandler<bool>(AutoRangeDefault);
            AutoRangeType = new SmartHandler<AutoRangeCalculatorType>(AutoRangeCalculatorType.Medium);

            valuesUpdated = new SmartFunction<IPixelStretcherInfo>();

            // A temporary full-range calculator, replaced below by the cached one that matches
            // AutoRangeType. Stats and histogram are still null when it first calculates.
            this.SetAutoRangeCalculator(new AutoRangeCalculatorFullRange());

            isLocalUpdate = false;
            
            // These must exist before AssertAutoRangeType runs; otherwise it would install a null
            // calculator.
            this.arFullRange = new AutoRangeCalculatorFullRange();
            this.arFullRangeMinus = new AutoRangeCalculatorFullRangeMinus();
            this.arMeanSD = new AutoRangeCalculatorMeanSD();
            this.arMaxPeak = new AutoRangeCalculatorMainPeak();
            this.arLow = new AutoRangeCalculatorPixelPercent(2, 0.2);
            this.arMedium = new AutoRangeCalculatorPixelPercent(50, 1);
            this.arHigh = new AutoRangeCalculatorPixelPercent(100, 10);

            // Select the cached calculator that matches the initial auto-range type.
            AssertAutoRangeType();

            // Listeners are attached last, once all ranges and calculators exist, because the
            // handlers read them.
            AddListen(black.Value, OnBlackChanged);
            AddListen(white.Value, OnWhiteChanged);
            AddListen(gray.Value, OnGrayChanged);

            AddListen(AutoRange, AssertAutoRange);
            AddListen(AutoRangeType, AssertAutoRangeType);
        }

        /// <summary>
        /// Keeps gray at the same relative position when black moves. Example with white at 65535:
        /// black 200 and gray 32867 give a fraction of 32667 / 65335, just under 0.5. Moving black
        /// to 1000 then puts gray at 1000 + fraction * 64535, which is 33267. Gray's range becomes
        /// 1001..65534, and white's minimum rises to 1002.
        /// </summary>
        private void OnBlackChanged()
        {
            if (isLocalUpdate)
            {
                return;
            }

            // Set while the dependent ranges are adjusted, so their own change handlers return
            // early instead of recursing.
            isLocalUpdate = true;

            int newBlack = black.Value.Value;
            int prevBlack = black.Prev;
            double gPerc = (((double)(gray.Value.Value - prevBlack)) / ((double)(white.Value.Value - prevBlack)));
            int newGray = Equation.ClosestInt(newBlack + gPerc * (white.Value.Value - newBlack));
            gray.SetLinear(newBlack + 1, white.Value.Value - 1, newGray);
            white.SetLinear(newBlack + 2, white.Max.Value, white.Value.Value);

            isLocalUpdate = false;

            // A manual edit turns auto-ranging off, so later calculator updates no longer
            // overwrite the levels.
            AutoRange.Value = false;
            FireValuesChanged();
        }

        /// <summary>
        /// Mirror of OnBlackChanged for white, using white's previous value. Example with black 200
        /// and gray 32867: moving white from 65535 to 40000 gives gray 200 + (32667 / 65335) *
        /// 39800, rounded to 20100. Gray's range becomes 201..39999, and black's maximum drops to
        /// 39998.
        /// </summary>
        private void OnWhiteChanged()
        {
            if (isLocalUpdate)
            {
                return;
            }

            isLocalUpdate = true;

            int newWhite = white.Value.Value;
            int prevWhite = white.Prev;
            double gPerc = (((double)(gray.Value.Value - black.Value.Value)) / ((double)(prevWhite - black.Value.Value)));
            int newGray = Equation.ClosestUShort(black.Value.Value + gPerc * (white.Value.Value - black.Value.Value));
            gray.SetLinear(black.Value.Value + 1, newWhite - 1, newGray);
            black.SetLinear(black.Min.Value, newWhite - 2, black.Value.Value);
            
            isLocalUpdate = false;

            AutoRange.Value = false;
            FireValuesChanged();
        }

        /// <summary>
        /// A gray change needs no rebalancing; it only switches auto-ranging off and notifies
        /// listeners.
        /// </summary>
        private void OnGrayChanged()
        {
            if (isLocalUpdate)
            {
                return;
            }

            AutoRange.Value = false;
            FireValuesChanged();
        }

        /// <summary>
        /// A null image is ignored, and the stored stats stay as they were. Otherwise the stats and
        /// histogram are stored even when no calculator is set, and the current calculator
        /// recalculates from them. New levels reach the ranges when the calculator raises Updated.
        /// </summary>
        public void SetAutoRangeValues(IImage image)
        {
            if (image == null)
            {
                return;
            }

            IPixelList pl = image.GetMainPixelList();
            stats = pl.Stats;
            histogram = pl.Histogram;

            if (autoRangeCalculator == null)
            {
                return;
            }

            autoRangeCalculator.Calculate(stats, histogram);
        }

        /// <summary>
        /// Restores the constructor's ranges and values from the static defaults and turns
        /// auto-ranging off.
        /// </summary>
        public void ResetToDefaults()
        {
            black.SetLinear(PixelStretcher.BlackLevelDefault, PixelStretcher.WhiteLevelDefault - 2, PixelStretcher.BlackLevelDefault, 1);
            white.SetLinear(PixelStretcher.BlackLevelDefault + 2, PixelStretcher.WhiteLevelDefault, PixelStretcher.WhiteLevelDefault, 1);
            gray.SetLinear(PixelStretcher.BlackLevelDefault + 1, PixelStretcher.WhiteLevelDefault - 1, PixelStretcher.GrayLevelDefault, 1);

            this.AutoRange.SetFalse();
        }

        #region AutoRange calculator

        /// <summary>
        /// Runs whenever the active calculator raises Updated, and applies its levels if
        /// auto-ranging is on.
        /// </summary>
        private void OnAutoRangeCalculatorUpdated(object sender, EventArgs e)
        {
            this.AssertAutoRange();
        }

        /// <summary>
        /// Applies the calculator's levels only while AutoRange is true and a calculator is set.
        /// The levels are rounded to ushort, and each range is rebuilt around the others. Example:
        /// bl 1000, wl 30000 and gl 8000 give black 200..29998, white 1002..65535 and gray
        /// 1001..29999. isLocalUpdate stops the change handlers from switching AutoRange off, and
        /// one ValuesUpdated is raised at the end.
        /// </summary>
        private void AssertAutoRange()
        {
            if (!AutoRange.Value)
            {
                return;
            }

            if (autoRangeCalculator == null)
            {
                return;
            }

            ushort bl = Equation.ClosestUShort(autoRangeCalculator.BlackLevel);
            ushort wl = Equation.ClosestUShort(autoRangeCalculator.WhiteLevel);
            ushort gl = Equation.ClosestUShort(autoRangeCalculator.GrayLevel);
            
            isLocalUpdate = true;

            black.SetLinear(BlackLevelDefault, wl - 2, bl);
            white.SetLinear(bl + 2, WhiteLevelDefault, wl);
            gray.SetLinear(bl + 1, wl - 1, gl);

            isLocalUpdate = false;

            this.FireValuesChanged();
        }

        /// <summary>
        /// Maps the selected type to its cached calculator; a type not listed here leaves the
        /// current calculator in place.
        /// </summary>
        void AssertAutoRangeType()
        {
            AutoRangeCalculatorType type = AutoRangeType.Value;

            switch (type)
            {
                case AutoRangeCalculatorType.FullRange:
                    SetAutoRangeCalculator(arFullRange);
                    break;

                case AutoRangeCalculatorType.FullRangeMinus:
                    SetAutoRangeCalculator(arFullRangeMinus);
                    break;

                case AutoRangeCalculatorType.Low:
                    SetAutoRangeCalculator(arLow);
                    break;

                case AutoRangeCalculatorType.Medium:
                    SetAutoRangeCalculator(arMedium);
                    break;

                case AutoRangeCalculatorType.High:
                    SetAutoRangeCalculator(arHigh);
                    break;

                case AutoRangeCalculatorType.MeanSD:
                    SetAutoRangeCalculator(arMeanSD);
                    break;

                case AutoRangeCalculatorType.MaxPeak:
                    SetAutoRangeCalculator(arMaxPeak);
                    break;
            }
        }

        /// <summary>
        /// The old calculator is unsubscribed first, so it can no longer push levels here. The new
        /// one is subscribed, recalculated from the stored stats and histogram, and its levels are
        /// applied at once if auto-ranging is on. Passing null leaves no calculator, a case that
        /// AssertAutoRange and SetAutoRangeValues both skip.
        /// </summary>
        void SetAutoRangeCalculator(IAutoRangeCalculatorEditor value)
        {
            if (autoRangeCalculator != null)
            {
                autoRangeCalculator.Updated -= OnAutoRangeCalculatorUpdated;
            }

            this.autoRangeCalculator = value;

            if (autoRangeCalculator != null)
            {
                autoRangeCalculator.Updated += OnAutoRangeCalculatorUpdated;
                autoRangeCalculator.Calculate(stats, histogram);
            }

            AssertAutoRange();
        }

        #endregion

        #region PixelStretcher members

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
            get;
            private set;
        }

        public ISetableSmartHandler<AutoRangeCalculatorType> AutoRangeType
        {
            get;
            private set;
        }

        /// <summary>
        /// NmrSD and BoundToRange belong to the mean and standard deviation calculator and stay
        /// reachable whichever calculator is active.
        /// </summary>
        public ISmartRangeDouble NmrSD
        {
            get
            {
                return arMeanSD.NmrSD;
            }
        }

        public ISetableSmartHandler<bool> BoundToRange
        {
            get
            {
                return arMeanSD.BoundToRange;
            }
        }

        public ISmartFunction<IPixelStretcherInfo> ValuesUpdated
        {
            get
            {
                return valuesUpdated;
            }
        }

        /// <summary>
        /// Sends a snapshot of the three current values.
        /// </summary>
        private void FireValuesChanged()
        {
            valuesUpdated.FireUpdated(new PixelStretcherInfo(black.Value.Value, white.Value.Value, gray.Value.Value));
        }

        #endregion

    }
}
