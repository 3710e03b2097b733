namespace Ixsalin.Core
{
    /// <summary>
    /// Represents a value within a range.
    /// </summary>
    public interface IRange : IPropertySettable
    {
        /// <summary>
        /// Minimum value.
        /// </summary>
        double Min { get; set; }

        /// <summary>
        /// Raised when the minimum changes.
        /// </summary>
        event System.EventHandler MinChanged;

        /// <summary>
        /// Maximum value.
        /// </summary>
        double Max { get; set; }

        /// <summary>
        /// Raised when the maximum changes.
        /// </summary>
        event System.EventHandler MaxChanged;

        /// <summary>
        /// Increment of the value.
        /// </summary>
        double Increment { get; set; }

        /// <summary>
        /// Raised when the increment changes.
        /// </summary>
        event System.EventHandler IncrementChanged;

        /// <summary>
        /// Current value.
        /// </summary>
        double Value { get; set; }

        /// <summary>
        /// Raised when the value changes.
        /// </summary>
        event System.EventHandler ValueChanged;
    }

    /// <summary>
    /// Details of a range value.
    /// </summary>
    public interface IRangeDetails
    {
        /// <summary>
        /// Current value.
        /// </summary>
        double Value { get; set; }
    }

    /// <summary>
    /// Controls a range value that can step forward and back.
    /// </summary>
    public interface IRangeValueControl : IRangeDetails, IPropertySettable, ISimpleUpdatable
    {
        /// <summary>
        /// Whether the value can go forward.
        /// </summary>
        bool CanGoForward { get; }

        /// <summary>
        /// Whether the value can go back.
        /// </summary>
        bool CanGoBack { get; }

        /// <summary>
        /// Step the value forward.
        /// </summary>
        void GoForward();

        /// <summary>
        /// Step the value back.
        /// </summary>
        void GoBack();
    }

    /// <summary>
    /// Sets a range value.
    /// </summary>
    public interface IRangeValueSetter
    {
        /// <summary>
        /// Set the value.
        /// </summary>
        void SetValue(double value);
    }
}
