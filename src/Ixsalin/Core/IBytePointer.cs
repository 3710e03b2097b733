/*
 * Disposable raw byte pointer, with PointerAt for offset access.
 */
using System;

namespace Ixsalin.Core
{
    public interface IBytePointer : IPointer, IDisposable
    {
        unsafe byte* Pointer {get;}
        unsafe byte* PointerAt(int i);
    }
}
