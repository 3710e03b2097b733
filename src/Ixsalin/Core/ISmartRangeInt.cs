using System.Reflection;

namespace Ixsalin.Core
{
    /// <summary>
    /// A range of int values with step actions.
    /// </summary>
    [Obfuscation(Feature = "renaming", Exclude = true)]
    public interface ISmartRangeInt : ISmartRangeBase<int>
    {
    }
}
