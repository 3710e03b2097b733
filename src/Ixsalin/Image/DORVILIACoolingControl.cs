using System;
using Ixsalin.Core;
using Ixsalin.Core.DORVILIA;

namespace Ixsalin.Image
{
    /// <summary>
    /// Provides direct coooling control for DORVILIA cameras
    /// </summary>
    public class DORVILIACoolingControl : BaseTimeListener, ICoolingControl
    {
        /// <summary>
        /// The camera handle.
        /// </summary>
        private uint handle;

        /// <summary>
        /// The DORVILIA dll.
        /// </summary>
        private IQSIDLL dll;

        /// <summary>
        /// The can cool holder.
        /// </summary>
        private SmartHandler<bool> hasCooling;

        /// <summary>
        /// The cooling status.
        /// </summary>
        private SmartHandler<ArtemisCoolingStatus> status;

        /// <summary>
        /// The temperature handler.
        /// </summary>
        private SmartHandler<double> temperature;

        /// <summary>
        /// The power handler.
        /// </summary>
        private SmartHandler<double> power;

        /// <summary>
        /// The delta handler.
        /// </summary>
        private SmartHandler<double> delta;

        /// <summary>
        /// Start temp
        /// </summary>
        private double startTemp;

        /// <summary>
        /// can get cooler power.
        /// </summary>
        private bool canGetCoolerPower;

        /// <summary>
        /// is warming up
        /// </summary>
        private bool warmingUp;

        /// <summary>
        /// The setpoint
        /// </summary>
        private SmartRangeInt setPoint;

        /// <summary>
        /// Initializes a new instance of the <see cref="DORVILIACoolingControl"/> class.
        /// </summary>
        /// <param name="timing">The timing.</param>
        /// <param name="dll">The dll.</param>
        public DORVILIACoolingControl(ITimingHelper timing, IQSIDLL dll) 
            : base (timing)
        {
            this.dll = dll;
            this.hasCooling = new SmartHandler<bool>(false);
            this.status = new SmartHandler<ArtemisCoolingStatus>(ArtemisCoolingStatus.Unknown);
            this.temperature = new SmartHandler<double>(0);
            this.power = new SmartHandler<double>(0);
            this.delta = new SmartHandler<double>(0);
            // Set point is limited to -40 through 20 in steps of 1 and starts at 0.
            this.setPoint = SmartRangeInt.CreateLinear(-40, 20, 0, 1);
            // A start temperature of -100 means none has been recorded; any real reading is above
            // it, so the first start or warm-up replaces it.
            this.startTemp = -100;

            // create cooling switch
            var start = new SmartAction(
                this.DoStartCooling, 
                new SmartBoolHandler<ArtemisCoolingStatus>(this.status, ArtemisCoolingStatus.Off));
            // The toggle shows Start Cooling while the status is anything other than Cooling, and
            // Warm Up while it is Cooling.
            var warmup = new SmartAction(
                this.DoWarmUp);
            var check = new SmartBoolHandler<ArtemisCoolingStatus>(
                this.status,
                s => this.status.Value != ArtemisCoolingStatus.Cooling);
            this.OnOffSwitch = new SmartToggle(start, "Start Cooling", warmup, "Warm Up", check);

            // grab can get cooler power
            this.dll.GetCanGetCoolerPower(this.handle, out this.canGetCoolerPower);

            // Polls once every 1000 ms; Cycle returns straight away while the handle is 0.
            this.AddRepeat(this.Cycle, "DORVILIACoolingControl-Cycle", 1000);
            this.Cycle();
        }

        /// <summary>
        /// Cycle
        /// </summary>
        private void Cycle()
        {
            if (this.handle == 0)
            {
                return;
            }

            bool isOn = false;
            if (!this.dll.GetCoolerOn(this.handle, out isOn))
            {
                DebugReporter.WriteMessage("Failed to get cooling on");
                this.status.Value = ArtemisCoolingStatus.Error;
            }
            else
            {
                this.status.Value = isOn ? ArtemisCoolingStatus.Cooling : ArtemisCoolingStatus.Off;
            }

            // A camera that reports no cooling is always shown as Off, whatever GetCoolerOn
            // returned.
            if (!this.hasCooling.Value)
            {
                DebugReporter.WriteMessage("*** DORVILIA No Cooling ***");
                this.status.Value = ArtemisCoolingStatus.Off;
                return;
            }

            double temperature = 0;
            if (this.dll.GetCCDTemperature(this.handle, ref temperature))
            {
                this.temperature.Value = temperature;
                // Delta is measured from the recorded start temperature; for example, a reading of
                // -15 with a start of 20 gives -35.
                this.delta.Value = temperature - this.startTemp;
                DebugReporter.WriteMessage("*** Temperature is " + this.temperature.Value + " ***");
            }

            double power = 0;
            if (this.canGetCoolerPower && this.dll.GetCoolerPower(this.handle, out power))
            {
                this.power.Value = power;
            }

            // if warming up and reaching near the start temp stop cooling
            if (this.warmingUp && this.temperature.Value > this.startTemp - 5)
            {
                this.dll.SetCoolerOn(this.handle, false);
                this.warmingUp = false;
                this.startTemp = -100;
            }
        }

        /// <summary>
        /// Sets the handle.
        /// </summary>
        /// <param name="value">The value.</param>
        public void SetHandle(uint value)
        {
            // Setting the same handle again does nothing, so repeated calls cause no extra device
            // reads.
            if (this.handle == value)
            {
                // no change
                return;
            }

            this.handle = value;
            // Handle 0 means disconnected: cooling, status and temperature are reset, but power
            // and delta keep their last values.
            if (this.handle == 0)
            {
                this.hasCooling.Value = false;
                this.status.Value = ArtemisCoolingStatus.Off;
                this.temperature.Value = 0;
                return;
            }

            // hacks :(
            if (AppDomain.CurrentDomain.FriendlyName == "TestBench.exe")
            {
                // not really accurate but anyway
                this.dll.SetFanMode(this.handle, DORVILIA_FanMode.DORVILIA_FAN_QUIET);
            }

            // we can can cooling if we have ccd temperature set point, i.e. a cooled camera
            bool hasSetPoint;
            this.dll.GetCanSetCCDTemperature(this.handle, out hasSetPoint);
            // hasCooling is only ever raised here; a camera without a set point leaves it at
            // whatever value it already had.
            if (hasSetPoint)
            {
                this.hasCooling.Value = hasSetPoint;
                DebugReporter.WriteMessage("*** DORVILIA Can Get Cooling ***");
            }

            // grab can get cooler power
            this.dll.GetCanGetCoolerPower(this.handle, out this.canGetCoolerPower);

            this.Cycle();
        }

        /// <summary>
        /// Disconnect
        /// </summary>
        public void Disconnect()
        {
            this.SetHandle(0);
        }

        /// <summary>
        /// Do start cooling.
        /// </summary>
        private void DoStartCooling()
        {
            DebugReporter.WriteMessage("*** DoStartCooling ***");
            if (!this.hasCooling.Value)
            {
                return;
            }

            // startTemp only ever rises, so it keeps the warmest reading seen before cooling
            // began.
            if (this.temperature.Value > this.startTemp)
            {
                this.startTemp = this.temperature.Value;
            }

            this.dll.SetCCDTemperatureSetpoint(this.handle, this.setPoint.Value.Value);
            this.dll.SetCoolerOn(this.handle, true);
            this.Cycle();
        }

        /// <summary>
        /// Do warm up.
        /// </summary>
        private void DoWarmUp()
        {
            if (this.warmingUp || !this.hasCooling.Value)
            {
                return;
            }

            if (this.temperature.Value > this.startTemp)
            {
                this.startTemp = this.temperature.Value;
            }

            DebugReporter.WriteMessage("*** DoStartWarmUp ***");
            // Warm-up aims the set point back at the start temperature, then Cycle switches the
            // cooler off once that temperature is nearly reached.
            this.dll.SetCCDTemperatureSetpoint(this.handle, this.startTemp);
            this.warmingUp = true;
            this.Cycle();
        }

        /// <summary>
        /// Gets a value indicating whether has cooling.
        /// </summary>
        public ISmartHandler<bool> HasCooling
        {
            get
            {
                return this.hasCooling;
            }
        }

        /// <summary>
        /// Gets the cooling status.
        /// </summary>
        public ISmartHandler<ArtemisCoolingStatus> Status
        {
            get
            {
                return this.status;
            }
        }

        /// <summary>
        /// Gets the temperature.
        /// </summary>
        public ISmartHandler<double> Temperature
        {
            get
            {
                return this.temperature;
            }
        }

        /// <summary>
        /// Gets the power.
        /// </summary>
        public ISmartHandler<double> Power
        {
            get
            {
                return this.power;
            }
        }

        /// <summary>
        /// Gets the delta.
        /// </summary>
        public ISmartHandler<double> Delta
        {
            get
            {
                return this.delta;
            }
        }

        /// <summary>
        /// Gets the current cooling mode.
        /// </summary>
        public ISmartToggle OnOffSwitch { get; private set; }

        /// <summary>
        /// Gets the set point.
        /// </summary>
        public ISmartRangeInt SetPoint 
        {
            get
            {
                return this.setPoint;
            }
        }
    }
}
