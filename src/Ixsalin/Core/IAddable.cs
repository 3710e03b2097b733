/*
 * Accepts objects of AddType and reports by bool whether one was added.
 */
using System;

namespace Ixsalin.Core
{
    public interface IAddable
    {
        bool TryAddObject(object toAdd);
		Type AddType { get; }
    }
}
