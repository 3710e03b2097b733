/*
 * Keeps six per-channel offset and stretch ranges in step with an automatic colour balance
 * calculator, and drops to manual mode once a user edits them. When SetImage receives a colour
 * image, or when the calculator is replaced, AssertAutoBalance has the calculator compute values
 * from that image. It then writes them into the ranges while isUpdating is raised, so CheckValues
 * ignores its own writes. Any other range change that differs from the calculator switches
 * ColourBalanceType to Manual, and from then on automatic values are not applied. Changing the
 * type or UseOriginalCB picks a new calculator and reapplies it to the latest pre-filtered image.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class ColourBalance : BaseSimpleUpdatable, IColourBalance
    {
        #region Fields

        private IAutoColourBalanceCalculator autoBalanceCalculator;
        public static AutoColourBalanceCalculatorType ColourBlanceTypeDefault = AutoColourBalanceCalculatorType.AutoAdjust;

        private ISmartFireAndForget<IPreFilteredImage> latestImage;
        private bool isUpdating;

        #endregion

        #region Constructor

        public ColourBalance(ISmartFireAndForget<IPreFilteredImage> latestImage)
        {
            this.latestImage = latestImage;
            RedOffset = SmartRangeDouble.CreateLinear(-60000, 60000, 0, 2);
            RedStretch = SmartRangeDouble.CreateLinear(0.1, 5, 1, 0.01);
            GreenOffset = SmartRangeDouble.CreateLinear(-60000, 60000, 0, 2);
            GreenStretch = SmartRangeDouble.CreateLinear(0.1, 5, 1, 0.01);
            BlueOffset = SmartRangeDouble.CreateLinear(-60000, 60000, 0, 2);
            BlueStretch = SmartRangeDouble.CreateLinear(0.1, 5, 1, 0.01);
            UseOriginalCB = new SmartHandler<bool>(false);

            ColourBalanceType = new SmartHandler<AutoColourBalanceCalculatorType>(ColourBlanceTypeDefault);
            // Starts with the calculator that AssertAutoColourBalance picks for AutoAdjust when
            // UseOriginalCB is false, which are the initial values set just above.
            autoBalanceCalculator = AutoColourBalanceCalculators.AdjustStretch;

            AddListen(RedOffset.Value, CheckValues);
            AddListen(RedStretch.Value, CheckValues);
            AddListen(GreenOffset.Value, CheckValues);
            AddListen(GreenStretch.Value, CheckValues);
            AddListen(BlueOffset.Value, CheckValues);
            AddListen(BlueStretch.Value, CheckValues);
            AddListen(UseOriginalCB, AssertAutoColourBalance);
            AddListen(ColourBalanceType, AssertAutoColourBalance);
        }

        #endregion

        #region Listener

        /// <summary>
        /// Runs after every change to any of the six ranges. It compares each range with the
        /// calculator's current value using exact equality, so a value equal to the calculator's is
        /// not treated as a user edit. A single mismatch is enough to switch to Manual.
        /// </summary>
        private void CheckValues()
        {
            // Writes made by AssertAutoBalance come from the calculator itself and must not count
            // as user edits.
            if(isUpdating)
                return;

            bool user = false;

                if(RedOffset.Value.Value != autoBalanceCalculator.RedOffset)
                    user = true;
                if(RedStretch.Value.Value != autoBalanceCalculator.RedStretch)
                    user = true;
                if(GreenOffset.Value.Value != autoBalanceCalculator.GreenOffset)
                    user = true;
                if(GreenStretch.Value.Value != autoBalanceCalculator.GreenStretch)
                    user = true;
                if(BlueOffset.Value.Value != autoBalanceCalculator.BlueOffset)
                    user = true;
                if(BlueStretch.Value.Value != autoBalanceCalculator.BlueStretch)
                    user = true;

            if(user)
            {       
                // This triggers the ColourBalanceType listener, AssertAutoColourBalance, which has
                // no Manual case, so the current calculator stays in place.
                ColourBalanceType.Value = AutoColourBalanceCalculatorType.Manual;           
                FireUpdated();
            }           
        }

       
        /// <summary>
        /// Chooses the calculator for the selected type. None selects the None calculator.
        /// AutoAdjust selects AdjustOffset when UseOriginalCB is true and AdjustStretch otherwise.
        /// Any other type, including Manual, leaves the calculator unchanged.
        /// </summary>
        private void AssertAutoColourBalance()
        {
            switch(ColourBalanceType.Value)
            {
                case AutoColourBalanceCalculatorType.None:
                    SetAutoColourBalanceCalculator(AutoColourBalanceCalculators.None);
                    break;
                case AutoColourBalanceCalculatorType.AutoAdjust:

                    if(UseOriginalCB.Value)
                        SetAutoColourBalanceCalculator(AutoColourBalanceCalculators.AdjustOffset);
                    else
                        SetAutoColourBalanceCalculator(AutoColourBalanceCalculators.AdjustStretch);

                    break;
            }
        }
        #region IColourBalance Members

        public void SetImage(IImage image)
        {
            // A non-colour image casts to null, and AssertAutoBalance ignores it.
            AssertAutoBalance(image as IColourImage);
        }

        #endregion
        #endregion

        #region Methods

        private void SetAutoColourBalanceCalculator(IAutoColourBalanceCalculator calculator)
        {
            // A null calculator falls back to None, so later reads of its six values never hit
            // null.
            autoBalanceCalculator = calculator ?? AutoColourBalanceCalculators.None;

            // Reapplies the new calculator to the most recent image at once, rather than waiting
            // for the next SetImage.
            latestImage.PerformOnLatest(image =>
                                            {
                                                if(image != null)
                                                    AssertAutoBalance(image.Image as IColourImage);
                                            });
        }

        private void AssertAutoBalance(IColourImage colourImage)
        {
            // In Manual mode the user's values are left untouched and the calculator is not run.
            if (ColourBalanceType.Value == AutoColourBalanceCalculatorType.Manual)
                return;

            if(colourImage == null)
                return;

            autoBalanceCalculator.SetFrom(colourImage);

            // Each assignment below fires CheckValues. Without this flag, the first range written
            // would still differ from the calculator on the other five channels, and the type
            // would flip to Manual partway through.
            isUpdating = true;

            RedOffset.Value.Value = autoBalanceCalculator.RedOffset;
            RedStretch.Value.Value = autoBalanceCalculator.RedStretch;
            GreenOffset.Value.Value = autoBalanceCalculator.GreenOffset;
            GreenStretch.Value.Value = autoBalanceCalculator.GreenStretch;
            BlueOffset.Value.Value = autoBalanceCalculator.BlueOffset;
            BlueStretch.Value.Value = autoBalanceCalculator.BlueStretch;

            isUpdating = false;
            // One update notification for all six values, sent only once they are consistent.
            FireUpdated(); 
        }

        #endregion

        #region IColourBalance Members

        public ISmartRangeDouble RedOffset { get; private set; }

        public ISmartRangeDouble RedStretch { get; private set; }

        public ISmartRangeDouble GreenOffset { get; private set; }

        public ISmartRangeDouble GreenStretch { get; private set; }

        public ISmartRangeDouble BlueOffset { get; private set; }

        public ISmartRangeDouble BlueStretch { get; private set; }

        public ISetableSmartHandler<AutoColourBalanceCalculatorType> ColourBalanceType
        {
            get; private set;
        }

        public ISetableSmartHandler<bool> UseOriginalCB { get; private set; }
        #endregion
    }
}
