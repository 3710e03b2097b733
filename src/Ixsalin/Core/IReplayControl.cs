namespace Ixsalin.Core
{
    /// <summary>
    /// Controls the replay of a directory of files.
    /// </summary>
    public interface IReplayControl : ISimpleUpdatable
    {
        /// <summary>
        /// Number of files.
        /// </summary>
        int NmrFiles { get; }

        /// <summary>
        /// Index of the current file.
        /// </summary>
        int CurrentFile { get; }

        /// <summary>
        /// Go to the first file.
        /// </summary>
        ISmartAction GoToStart { get; }

        /// <summary>
        /// Go to the previous file.
        /// </summary>
        ISmartAction GoBack { get; }

        /// <summary>
        /// Go to the next file.
        /// </summary>
        ISmartAction GoForward { get; }

        /// <summary>
        /// Set the current file.
        /// </summary>
        void SetCurrentFile(int currentFile);

        /// <summary>
        /// Whether the image can be changed.
        /// </summary>
        ISmartHandler<bool> CanChangeImage { get; }

        /// <summary>
        /// Directory being replayed.
        /// </summary>
        IIxsalinDirectory ReplayDir { get; }

        /// <summary>
        /// Raised when the replay has gone backwards.
        /// </summary>
        event System.EventHandler GoneBackwards;
    }

    /// <summary>
    /// Controls the replay of a directory of files.
    /// </summary>
    public interface IReplayControl2
    {
        /// <summary>
        /// Number of files.
        /// </summary>
        ISmartHandler<int> NmrFile { get; }

        /// <summary>
        /// Index of the current file.
        /// </summary>
        ISetableSmartHandler<int> CurrentFile { get; }

        /// <summary>
        /// Go to the first file.
        /// </summary>
        ISmartAction GoToStart { get; }

        /// <summary>
        /// Go to the previous file.
        /// </summary>
        ISmartAction GoBack { get; }

        /// <summary>
        /// Go to the next file.
        /// </summary>
        ISmartAction GoForward { get; }

        /// <summary>
        /// Whether the image can be changed.
        /// </summary>
        ISmartHandler<bool> CanChangeImage { get; }

        /// <summary>
        /// Directory being replayed.
        /// </summary>
        IIxsalinDirectory ReplayDir { get; }
    }
}
