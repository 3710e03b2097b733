/*
 * Disposable raw float pointer, with PointerAt for offset access.
 */
using System;

namespace Ixsalin.Core
{
    public interface IFloatPointer : IPointer, IDisposable
    {
        unsafe float* Pointer {get;}
        unsafe float* PointerAt(int i);
    }
}
