using System.Collections;
using System.Collections.Generic;

namespace Ixsalin.Core
{
    /// <summary>
    /// Non-generic view so arrays of any element type can be counted.
    /// </summary>
    public interface IArray
        : IEnumerable
    {
        int Count { get; }
    }

    /// <summary>
    /// Read-only indexed array that also reports updates.
    /// </summary>
    public interface IArray<T>
        : IArray, IEnumerable<T>, ISimpleUpdatable
    {
        T First { get; }
        T Last { get; }
        T this[int index] { get; }
    }
}
