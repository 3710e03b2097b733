/*
 * Bit flags for sensor properties; only interlacing is defined.
 */
using System;

namespace Ixsalin.Core {
    [Flags]
    public enum ArtemisCCDFlags {
        Interlaced = 0x1
    }
}
