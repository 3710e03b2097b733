namespace Dusk.Core
{
    /// <summary>
    /// The program's hook controller, built by the app controller.
    /// </summary>
    public class HookController
    {
    }
}
