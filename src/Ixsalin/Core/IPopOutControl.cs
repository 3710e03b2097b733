namespace Ixsalin.Core
{
    /// <summary>
    /// Represents a control that can be popped out.
    /// </summary>
    public interface IPopOutControl
    {
        /// <summary>
        /// Pop out the control.
        /// </summary>
        void PopOut();

        /// <summary>
        /// Whether the control can be popped out.
        /// </summary>
        bool CanPopOut { get; }

        /// <summary>
        /// Raised when <see cref="CanPopOut"/> changes.
        /// </summary>
        event System.EventHandler CanPopOutUpdated;
    }
}
