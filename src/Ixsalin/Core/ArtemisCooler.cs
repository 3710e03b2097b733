/*
 * Cooler capabilities as combinable bit flags, plus plain enumerations for cooling mode and
 * current status.
 */
using System;

namespace Ixsalin.Core {
    [Flags]
    public enum ArtemisCoolerFlags {
        None = 0,
        /// <summary>
        /// Each flag owns one bit, so values combine with bitwise OR.
        /// </summary>
        Cooling = (1 << 0),
        Controllable = (1 << 1),
        OnOffControl = (1 << 2),
        SelectablePower = (1 << 3),
        SetPointCooling = (1 << 4),
        Warming = (1 << 5),
        CoolerOn = (1 << 6),
        SetPointControl = (1 << 7)
    }
    public enum ArtemisCoolingType {
        None = 0,
        OnOff,
        Power,
        SetPoint,
        Unknown
    }
    public enum ArtemisCoolingStatus {
        Off=0,
        Cooling,
        WarmingUp,
        Error,
        Unknown
    }
}
