namespace Dusk.Core
{
    /// <summary>
    /// Gives access to the app controller of the running program.
    /// </summary>
    public static class AppControllerImplementation
    {
        public static AppController Current { get; set; }
    }
}
