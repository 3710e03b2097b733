namespace Ixsalin.Core
{
    /// <summary>
    /// Represents a range value that can step forward and back.
    /// </summary>
    /// <typeparam name="T">Type of data.</typeparam>
    public interface ISmartRangeBase<T>
    {
        /// <summary>
        /// Step the value forward.
        /// </summary>
        ISmartAction GoForward { get; }

        /// <summary>
        /// Step the value back.
        /// </summary>
        ISmartAction GoBack { get; }

        /// <summary>
        /// Current value.
        /// </summary>
        ISetableSmartHandler<T> Value { get; }

        /// <summary>
        /// Previous value.
        /// </summary>
        T Prev { get; }

        /// <summary>
        /// Minimum value.
        /// </summary>
        ISmartHandler<T> Min { get; }

        /// <summary>
        /// Maximum value.
        /// </summary>
        ISmartHandler<T> Max { get; }
    }
}
