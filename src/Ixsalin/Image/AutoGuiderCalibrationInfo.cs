/*
 * Holds autoguider calibration results as observable values and registers them with a settings
 * file. Extension helpers pack the per-axis pulse components into vectors. The constructor gives
 * every handler a false, zero or TimeSpan.Zero default before registering
 * AutoGuiderCalibration.txt under the given settings directory through AddSaveFile.
 */
using System;
using System.IO;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public static class IAutoGuiderCalibrationInfoExtender
    {
        public static Vector GetNSVector(this IAutoGuiderCalibrationInfo info)
        {
            // Pairs the X and Y north-south components into one Vector, built from the double
            // values read when the method is called.
            return new Vector(info.NSPulseSecondX.Value, info.NSPulseSecondY.Value);
        }

        public static Vector GetWEVector(this IAutoGuiderCalibrationInfo info)
        {
            // Same pairing for the west-east components, e.g. X 0.5 and Y -1.2 give the vector
            // (0.5, -1.2).
            return new Vector(info.WEPulseSecondX.Value, info.WEPulseSecondY.Value);
        }
    }

    public class AutoGuiderCalibrationInfo : BaseListener, IAutoGuiderCalibrationInfo
    {
        public AutoGuiderCalibrationInfo(string settingsDir)
        {
            // Starts uncalibrated, with zero pulse rates and zero backlash, so both vector helpers
            // return (0, 0) until values are written.
            this.HasCalibrated = new SmartHandler<bool>(false);

            this.NSPulseSecondX = new SmartHandler<double>(0);
            this.NSPulseSecondY = new SmartHandler<double>(0);

            this.WEPulseSecondX = new SmartHandler<double>(0);
            this.WEPulseSecondY = new SmartHandler<double>(0);

            this.NSPulseBacklash = new SmartHandler<TimeSpan>(TimeSpan.Zero);
            this.WEPulseBacklash = new SmartHandler<TimeSpan>(TimeSpan.Zero);

            // The name is joined to settingsDir with Path.Combine, e.g. a settingsDir of "cfg"
            // gives "cfg" plus a platform separator plus "AutoGuiderCalibration.txt".
            AddSaveFile(Path.Combine(settingsDir, "AutoGuiderCalibration.txt"));
        }

        public ISetableSmartHandler<bool> HasCalibrated
        {
            get;
            private set;
        }

        public ISetableSmartHandler<double> NSPulseSecondX
        {
            get;
            private set;
        }

        public ISetableSmartHandler<double> NSPulseSecondY
        {
            get;
            private set;
        }

        public ISetableSmartHandler<double> WEPulseSecondX
        {
            get;
            private set;
        }

        public ISetableSmartHandler<double> WEPulseSecondY
        {
            get;
            private set;
        }

        public ISetableSmartHandler<TimeSpan> NSPulseBacklash
        {
            get;
            private set;
        }

        public ISetableSmartHandler<TimeSpan> WEPulseBacklash
        {
            get;
            private set;
        }
    }
}
