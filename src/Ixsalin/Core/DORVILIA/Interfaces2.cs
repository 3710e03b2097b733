/*
 * Both enums follow one numbering: 0 is NotImplemented, 1 is NotSpecified, real choices start at
 * 2, and NotInitialized is 0xFF (255). A default-initialised value is therefore NotImplemented,
 * not NotInitialized.
 */
using Ixsalin.Core;

namespace Ixsalin.Core.DORVILIA
{
    public enum ShutterConfigurationEnum
    {
        NotImplemented = 0,

        NotSpecified = 1,

        NoShutter = 2,

        DorviliaStandardShutter = 3,

        DorviliaCoronaShutter = 4,

        NotInitialized = 0xFF,
    }

    public enum OriginationEnum
    {
        NotImplemented = 0,

        NotSpecified = 1,

        DORVILIA = 2,

        Veralight = 3,

        NotInitialized = 0xFF,
    }
}
