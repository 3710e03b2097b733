/*
 * Reads an unsigned-short camera option as a nullable value: its value when the option is present,
 * otherwise null.
 */
using Ixsalin.Core.DORVILIA;

namespace Ixsalin.Image
{
    public static class ICameraSpecificOptionUShortExtender
    {
        public static ushort? GetNullableValue(this ICameraSpecificOptionUShort option)
        {
            if (option.HasOption.Value == true)
                return option.Value.Value;
            else
                return null;
        }
    }
}
