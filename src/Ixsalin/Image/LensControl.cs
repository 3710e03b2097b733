namespace Ixsalin.Image
{
    /// <summary>
    /// The lens of a camera; the cameras here offer no lens settings.
    /// </summary>
    public class LensControl : ILensControl
    {
    }
}
