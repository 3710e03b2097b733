using System.Reflection;

namespace Ixsalin.Core
{
    /// <summary>
    /// Defines an action on an object or system, with the ability to check whether it can be performed.
    /// </summary>
    [Obfuscation(Feature = "renaming", Exclude = true)]
    public interface ISmartAction
    {
        /// <summary>
        /// Perform the action, regardless of whether it is performable.
        /// </summary>
        void Perform();

        /// <summary>
        /// Check whether the action can be performed.
        /// </summary>
        ISmartHandler<bool> CanPerform { get; }

        /// <summary>
        /// Raised when the action has been done.
        /// </summary>
        event SimpleHandler Invoked;
    }
}
