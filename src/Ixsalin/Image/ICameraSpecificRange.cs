/*
 * Extends a comparable smart range with a read-only HasRange flag.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface ICameraSpecificRange<T> : ISmartRange<T> where T : IComparable
    {
        ISmartHandler<bool> HasRange { get; }
    }
}
