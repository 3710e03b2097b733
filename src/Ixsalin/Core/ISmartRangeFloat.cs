using System.Reflection;

namespace Ixsalin.Core
{
    /// <summary>
    /// A range of float values with step actions.
    /// </summary>
    [Obfuscation(Feature = "renaming", Exclude = true)]
    public interface ISmartRangeFloat : ISmartRangeBase<float>
    {
    }
}
