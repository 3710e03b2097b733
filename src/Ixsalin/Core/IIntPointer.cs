/*
 * Disposable raw int pointer, with PointerAt for offset access.
 */
using System;

namespace Ixsalin.Core
{
    public interface IIntPointer : IPointer, IDisposable
    {
        unsafe int* Pointer {get;}
        unsafe int* PointerAt(int i);
    }
}
