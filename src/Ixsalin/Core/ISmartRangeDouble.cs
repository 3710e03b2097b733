using System.Reflection;

namespace Ixsalin.Core
{
    /// <summary>
    /// A range of double values with step actions.
    /// </summary>
    [Obfuscation(Feature = "renaming", Exclude = true)]
    public interface ISmartRangeDouble : ISmartRangeBase<double>
    {
    }
}
