namespace Dusk.Core
{
    /// <summary>
    /// The program's capture controller, built by the app controller.
    /// </summary>
    public class CaptureController
    {
    }
}
