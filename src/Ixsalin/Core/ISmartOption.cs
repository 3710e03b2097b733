namespace Ixsalin.Core
{
    /// <summary>
    /// Represents an option that may be available.
    /// </summary>
    public interface ISmartOption
    {
        /// <summary>
        /// Whether the option is available.
        /// </summary>
        ISmartHandler<bool> HasOption { get; }

        /// <summary>
        /// Value of the option.
        /// </summary>
        ISetableSmartHandler<bool> Value { get; }
    }
}
