/*
 * Access by title to a parsed object: strings directly, typed values through Try calls that report
 * success by bool, nested objects and arrays, plus enumerations of its values, sub-objects and
 * arrays.
 */
using System;
using System.Collections.Generic;

namespace Ixsalin.Core
{
    public interface IIxsalinRawObject
    {
        string GetString(string title);
        bool TryGetBool(string title, out bool value);
        bool TryGetInt(string title, out int value);
        bool TryGetDouble(string title, out double value);
        bool TryGetDateTime(string title, out DateTime value);
        bool TryGetDate(string title, out Date value);
        IIxsalinRawObject GetSub(string title);
        IArray<IIxsalinRawObject> GetArray(string title);
        IEnumerable<IIxsalinRawObjectValue> Values { get; }
        IEnumerable<IIxsalinRawObjectSub> SubItems { get; }
        IEnumerable<IIxsalinRawObjectArray> Arrays { get; }
    }
}
