using System;

namespace Ixsalin.Core
{
    /// <summary>
    /// Provides some standard info about the application.
    /// </summary>
    public interface IStandardApp
    {
        /// <summary>
        /// Name of the application.
        /// </summary>
        string AppName { get; }

        /// <summary>
        /// Version of the application.
        /// </summary>
        string Version { get; }

        /// <summary>
        /// Data directory of the application.
        /// </summary>
        string DataDir { get; }

        /// <summary>
        /// Record performance trial.
        /// </summary>
        ISetableSmartHandler<bool> RecordPerformance { get; }
    }
}
