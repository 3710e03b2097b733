namespace Dusk.Core.Model
{
    /// <summary>
    /// Strings shared by the Dusk view models
    /// </summary>
    public static class PremadeStrings
    {
    }
}
