using System.Reflection;

namespace Ixsalin.Core
{
    /// <summary>
    /// Represents a toggle that can be switched on and off.
    /// </summary>
    [Obfuscation(Feature = "renaming", Exclude = true)]
    public interface ISmartToggle : ISimpleUpdatable
    {
        /// <summary>
        /// Whether the toggle is on.
        /// </summary>
        ISmartHandler<bool> IsOn { get; }

        /// <summary>
        /// Switches the toggle on.
        /// </summary>
        ISmartAction On { get; }

        /// <summary>
        /// Switches the toggle off.
        /// </summary>
        ISmartAction Off { get; }

        /// <summary>
        /// Flips the toggle.
        /// </summary>
        ISmartAction Toggle { get; }

        /// <summary>
        /// Text describing the toggle.
        /// </summary>
        ISmartHandler<string> Text { get; }
    }
}
