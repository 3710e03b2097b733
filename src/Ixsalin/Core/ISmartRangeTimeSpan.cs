using System.Reflection;

namespace Ixsalin.Core
{
    /// <summary>
    /// A range of System.TimeSpan values with step actions.
    /// </summary>
    [Obfuscation(Feature = "renaming", Exclude = true)]
    public interface ISmartRangeTimeSpan : ISmartRangeBase<System.TimeSpan>
    {
    }
}
