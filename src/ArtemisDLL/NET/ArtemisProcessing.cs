using System;

namespace ArtemisDLL.NET {
    /// <summary>
    ///     Valid values to turn processing on and off
    /// </summary>
    [Flags]
    public enum ArtemisProcessing {
        /// <summary>
        /// Error (-1) sets every bit, so flag tests like HasFlag(VBE) also pass on it; check Error
        /// first.
        /// </summary>
        Error = -1,
        None = 0,
        Linearise = 1,
        VBE = 2
    }
}
