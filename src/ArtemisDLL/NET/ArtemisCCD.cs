/*
 * Two enums naming sensor colour types, including an RGGB pattern, and external filter wheel
 * kinds.
 */
namespace ArtemisDLL.NET
{
    public enum ArtemisColourType
    {
        ARTEMIS_COLOUR_UNKNOWN,
        ARTEMIS_COLOUR_NONE,
        ARTEMIS_COLOUR_RGGB
    };

    public enum ArtemisExternalFilterWheelType
    {
        None,
        EFW1,
        EFW2,
        IFW
    };
}
