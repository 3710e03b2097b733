/*
 * Disposable raw pointer to an array of doubles.
 */
using System;

namespace Ixsalin.Core
{
    public interface IDoublePointer : IPointer, IDisposable
    {
        unsafe double* Pointer{get;}
    }
}
