/*
 * Describes a raw image block by pointer, byte count, start index and info text.
 */
using System;

namespace Ixsalin.Core
{
    public interface IArtemisDLLImageBuffer
    {
        int NmrBytes { get; }
        int StartIndex { get; }
        string Info { get; }
        IntPtr Pointer { get; }
    }
}
