/*
 * JSON leaf holding a string value, with Try conversions to bool, int, double and DateTime.
 */
using System;

namespace Ixsalin.Core
{
    public interface IJSONItemSingle : IJSONItem
    {
        string Value { get; }
        bool TryGetBool(out bool value);
        bool TryGetInt(out int value);
        bool TryGetDouble(out double value);
        bool TryGetDateTime(out DateTime value);
    }
}
