/*
 * Runs a closed guiding loop as a state machine. Each pass exposes the guide camera and measures
 * how far the star field has drifted since the reference frame. It splits that drift along the
 * north-south axis and the axis across it, turns each part into a timed guide pulse, and waits for
 * the pulser to finish before exposing again. Camera frames are only taken in while the machine is
 * waiting for one, and each measured drift is added to two data sets numbered by frame. When a
 * main imager is supplied, each of its frames draws fresh random dither offsets that are added to
 * later corrections.
 */
#region using

using System;
using Ixsalin.Core;

#endregion

namespace Ixsalin.Image
{
    public class AutoGuiderStateMachine : IxsalinStateMachine<AutoGuiderStateMachineState>
    {
        /// <summary>
        /// mainImager may be null; then no dither offsets are ever drawn and both stay at zero.
        /// </summary>
        public AutoGuiderStateMachine(ITimingHelper timing, ICamera2 camera, IAutoGuiderPulser pulser, ICamera2 mainImager)
            : base(timing, "AutoGuiderStateMachine")
        {
            this.camera = camera;
            this.pulser = pulser;

            // With false, the first frame after each reset stays the fixed reference, so every
            // shift is measured against that frame rather than the previous one.
            this.movementTracker = new ImageMovementTracker(false);

            nImage = 0;
            this.autoGuideDataNS = new DataSet();
            this.autoGuideDataWE = new DataSet();

            this.MinPixelMove = SmartRangeInt.CreateLinear(0, 10, 1, 1);
            this.CorrectPercent = SmartRangeInt.CreateLinear(0, 100, 50, 5);
            this.MeridianFlip = new SmartHandler<bool>(false);
            this.MeridianFlipType = new SmartHandler<AutoGuiderMeridianFlipType>(AutoGuiderMeridianFlipType.None);
            this.Dither = new SmartHandler<bool>(false);
            this.DitherRange = SmartRangeDouble.CreateLinear(0.0, 10.0, 1.0, 0.5);

            this.dithRand = new Random();

            this.AddListen(camera.ImageGenerated, this.OnImageGenerated);
            if (mainImager != null)
            {
                this.AddListen(mainImager.ImageGenerated, this.OnMainImageGenerated);
            }
        }

        public ISmartRangeInt MinPixelMove { get; private set; }

        public ISmartRangeInt CorrectPercent { get; private set; }

        public ISetableSmartHandler<bool> MeridianFlip { get; private set; }

        public ISetableSmartHandler<AutoGuiderMeridianFlipType> MeridianFlipType { get; private set; }

        public ISetableSmartHandler<bool> Dither { get; private set; }

        public ISmartRangeDouble DitherRange { get; private set; }

        public IDataSet AutoGuideDataNS
        {
            get { return this.autoGuideDataNS; }
        }

        public IDataSet AutoGuideDataWE
        {
            get { return this.autoGuideDataWE; }
        }

        /// <summary>
        /// Must be called before guiding. ns and we are the calibration vectors, and their
        /// magnitudes scale the pulse lengths, so both must be non-zero because WaitingForImage
        /// divides by them.
        /// </summary>
        public void Start(Vector ns, Vector we)
        {
            this.ns = ns;
            this.we = we;
            this.nsMag = ns.Magnitude;
            this.weMag = we.Magnitude;

            // Resetting the tracker makes the next image the new reference, and frame numbering
            // and recorded data restart from scratch.
            this.movementTracker.Reset();
            this.nImage = 0;
            this.autoGuideDataNS.Reset();
            this.autoGuideDataWE.Reset();
            this.Start(AutoGuiderStateMachineState.Start);
        }

        /// <summary>
        /// Random.Next(n) returns 0 to n-1, and halving gives offsets in half-unit steps from zero
        /// up to DitherRange minus 0.5. With DitherRange 1.0, Next(2) yields 0 or 1, so the offset
        /// is 0 or 0.5; offsets are never negative.
        /// </summary>
        private void OnMainImageGenerated(IRawImage img)
        {
            if (this.Dither.Value)
            {
                int x = this.dithRand.Next((int)(this.DitherRange.Value.Value * 2.0));
                this.randDitherX = x / 2.0;
                x = this.dithRand.Next((int)(this.DitherRange.Value.Value * 2.0));
                this.randDitherY = x / 2.0;
            }
        }

        /// <summary>
        /// Frames that arrive in any other state are dropped, so an image is only accepted after
        /// TakeImage has cleared the previous one and started an exposure.
        /// </summary>
        private void OnImageGenerated(IRawImage image)
        {
            if (this.CurrentState.Value != AutoGuiderStateMachineState.WaitingForImage)
            {
                return;
            }

            this.image = image;
        }

        /// <summary>
        /// Start and TakeImage share a handler, so starting simply begins the first exposure; any
        /// unlisted state throws.
        /// </summary>
        protected override AutoGuiderStateMachineState Update(AutoGuiderStateMachineState state)
        {
            switch (state)
            {
                case AutoGuiderStateMachineState.Start:
                case AutoGuiderStateMachineState.TakeImage:
                    return this.TakeImage();
                case AutoGuiderStateMachineState.WaitingForImage:
                    return this.WaitingForImage();
                case AutoGuiderStateMachineState.PulseNS:
                    return this.PulseNS();
                case AutoGuiderStateMachineState.PulseWE:
                    return this.PulseWE();
                case AutoGuiderStateMachineState.WaitForPulse:
                    return this.WaitForPulse();
                default:
                    throw new Exception("AutoGuiderStateMachine - Update - Not Expected");
            }
        }

        private AutoGuiderStateMachineState TakeImage()
        {
            this.image = null;
            this.camera.StartExposure();
            return AutoGuiderStateMachineState.WaitingForImage;
        }

        /// <summary>
        /// Returning the same state keeps the machine waiting until OnImageGenerated supplies a
        /// frame.
        /// </summary>
        private AutoGuiderStateMachineState WaitingForImage()
        {
            if (this.image == null)
            {
                return AutoGuiderStateMachineState.WaitingForImage;
            }

            IImage imageToTest = this.image.CreateImage(null, null);

            Vector shift = this.movementTracker.Update(imageToTest);
            // Shifts shorter than 0.1 pixel count as no movement: zeros are recorded and another
            // exposure starts without any pulse.
            if (shift.Magnitude.AreEqual(0.0, 0.1))
            {
                this.UpdateDataSet(0, 0);
                return AutoGuiderStateMachineState.TakeImage;
            }

            //project on the axis

            double nsAxisX = this.ns[0] / this.nsMag;
            // dotX is the part of the shift along the unit north-south axis and dotY the part
            // across it. For example, with ns = (0, 2) the axis is (0, 1), so a shift of (3, 4)
            // gives dotX = 4 and dotY = 3.
            double nsAxisY = this.ns[1] / this.nsMag;
            double sX = shift[0];
            double sY = shift[1];

            double dotY = sX * nsAxisY - sY * nsAxisX;
            double dotX = sX * nsAxisX + sY * nsAxisY;

            // The raw components are recorded before the dead band and dither are applied, so the
            // data sets show measured drift, not the applied correction.
            this.UpdateDataSet(dotY, dotX);

            // Components within plus or minus MinPixelMove are zeroed, so small jitter causes no
            // pulse on that axis.
            int min = this.MinPixelMove.Value.Value;
            if (dotY.IsWithinBounds(-min, min))
            {
                dotY = 0;
            }

            if (dotX.IsWithinBounds(-min, min))
            {
                dotX = 0;
            }

            // Dither offsets are added after the dead band, so they can trigger pulses even when
            // the measured drift was zeroed.
            if (this.Dither.Value)
            {
                dotY += this.randDitherX;
                dotX += this.randDitherY;
            }

            // Pulse length in ms is 10 × CorrectPercent × the negated component divided by that
            // axis's calibration magnitude, rounded. With CorrectPercent 50, dotX 4 and nsMag 2
            // this gives 500 × -2 = -1000, later sent as a 1000 ms southward pulse.
            double pm = 10 * this.CorrectPercent.Value.Value;
            this.pulseNSMS = (int)(pm * (-dotX / this.nsMag)).ClosestInt();
            this.pulseWEMS = (int)(pm * (-dotY / this.weMag)).ClosestInt();

            // Flip type X negates the east-west pulse, Y the north-south pulse and XY both; None
            // or any other value leaves them unchanged.
            if (this.MeridianFlip.Value)
            {
                switch (this.MeridianFlipType.Value)
                {
                    case AutoGuiderMeridianFlipType.None:
                        break;
                    case AutoGuiderMeridianFlipType.X:
                        this.pulseWEMS = -this.pulseWEMS;
                        break;
                    case AutoGuiderMeridianFlipType.Y:
                        this.pulseNSMS = -this.pulseNSMS;
                        break;
                    case AutoGuiderMeridianFlipType.XY:
                        this.pulseWEMS = -this.pulseWEMS;
                        this.pulseNSMS = -this.pulseNSMS;
                        break;
                    default:
                        break;
                }
            }

            // North-south is pulsed first and PulseNS chains to PulseWE if that is also needed.
            // With both zero the loop goes straight to a new exposure.
            this.image = null;
            if (this.pulseNSMS != 0)
            {
                return AutoGuiderStateMachineState.PulseNS;
            }
            else if (this.pulseWEMS != 0)
            {
                return AutoGuiderStateMachineState.PulseWE;
            }

            return AutoGuiderStateMachineState.TakeImage;
        }

        /// <summary>
        /// Positive lengths pulse north and negative ones pulse south with the absolute length. The
        /// wait is that length plus 10 ms, so -1000 waits 1010 ms. WaitForPulse then holds until
        /// the pulser is idle before going to nextState.
        /// </summary>
        private AutoGuiderStateMachineState PulseNS()
        {
            if (this.pulseNSMS > 0)
            {
                this.pulser.Pulse(GuideDirection.North, this.pulseNSMS);
                this.WaitFor(TimeSpan.FromMilliseconds(10 + this.pulseNSMS));
            }
            else
            {
                this.pulser.Pulse(GuideDirection.South, -this.pulseNSMS);
                this.WaitFor(TimeSpan.FromMilliseconds(10 - this.pulseNSMS));
            }

            if (this.pulseWEMS != 0)
            {
                this.nextState = AutoGuiderStateMachineState.PulseWE;
            }
            else
            {
                this.nextState = AutoGuiderStateMachineState.TakeImage;
            }

            return AutoGuiderStateMachineState.WaitForPulse;
        }

        /// <summary>
        /// Same scheme as PulseNS, with positive lengths pulsing east and negative ones west; a new
        /// exposure always follows.
        /// </summary>
        private AutoGuiderStateMachineState PulseWE()
        {
            if (this.pulseWEMS > 0)
            {
                this.pulser.Pulse(GuideDirection.East, this.pulseWEMS);
                this.WaitFor(TimeSpan.FromMilliseconds(10 + this.pulseWEMS));
            }
            else
            {
                this.pulser.Pulse(GuideDirection.West, -this.pulseWEMS);
                this.WaitFor(TimeSpan.FromMilliseconds(10 - this.pulseWEMS));
            }

            this.nextState = AutoGuiderStateMachineState.TakeImage;
            return AutoGuiderStateMachineState.WaitForPulse;
        }

        /// <summary>
        /// Keeps returning itself while the pulser reports an active pulse, then moves on to the
        /// state chosen by the last pulse step.
        /// </summary>
        private AutoGuiderStateMachineState WaitForPulse()
        {
            if (this.pulser.IsPulsing.Value)
            {
                return AutoGuiderStateMachineState.WaitForPulse;
            }

            return this.nextState;
        }

        /// <summary>
        /// x goes to the WE set and y to the NS set. Both are keyed by a running frame count that
        /// Start resets to zero, so the first recorded frame is 1.
        /// </summary>
        private void UpdateDataSet(double x, double y)
        {
            this.nImage++;
            this.autoGuideDataNS.AddData(this.nImage, y, true);
            this.autoGuideDataWE.AddData(this.nImage, x, true);
        }

        private ICamera2 camera;
        private IAutoGuiderPulser pulser;
        private IRawImage image;
        private Vector ns;
        private double nsMag;
        private Vector we;
        private double weMag;
        /// <summary>
        /// Signed pulse lengths in ms: the sign selects the direction and zero means no pulse on
        /// that axis.
        /// </summary>
        private int pulseNSMS;
        private int pulseWEMS;
        /// <summary>
        /// Dither offsets drawn on main-imager frames; they are added to every correction until
        /// redrawn.
        /// </summary>
        private double randDitherX;
        private double randDitherY;
        private Random dithRand;
        private int nImage;
        private DataSet autoGuideDataNS;
        private DataSet autoGuideDataWE;
        private ImageMovementTracker movementTracker;
        /// <summary>
        /// The state WaitForPulse moves to once the pulser is idle.
        /// </summary>
        private AutoGuiderStateMachineState nextState;
    }
}
