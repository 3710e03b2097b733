namespace Ixsalin.Core
{
    /// <summary>
    /// Controls whether tool tips are shown.
    /// </summary>
    public interface IToolTipControl
    {
        /// <summary>
        /// Whether tool tips are shown.
        /// </summary>
        ISetableSmartHandler<bool> ShowToolTip { get; }
    }
}
