/*
 * Named colours, with both Transparent and a separate None as the last entries.
 */
namespace Ixsalin.Core
{
    public enum IxsalinColour
    {
        Red,
        LightRed,
        DarkRed,
        Orange,
        Yellow,
        Green,
        LightGreen,
        DarkGreen,
        Blue,
        White,
        Gray,
        Black,
        Transparent,
        None
    }
}
