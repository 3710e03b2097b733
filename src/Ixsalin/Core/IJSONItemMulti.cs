/*
 * JSON object with lookups by title: the Try calls for plain values report success by bool and
 * pass the value out, while TryGetSingle, TryGetMulti and TryGetArray return nested items.
 */
using System;

namespace Ixsalin.Core
{
    public interface IJSONItemMulti : IJSONAddable, IJSONItem
    {
        bool TryGetString(string title, out string value);
        bool TryGetBool(string title, out bool value);
        bool TryGetInt(string title, out int value);
        bool TryGetDouble(string title, out double value);
        bool TryGetDateTime(string title, out DateTime value);
        IJSONItemSingle TryGetSingle(string title);
        IJSONItemMulti TryGetMulti(string title);
        IJSONItemArray TryGetArray(string title);
    }
}
