using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Runs a row's script file and reports when it has finished.
    /// </summary>
    public interface IScriptRunner
    {
        void Run(string file);

        bool IsDone { get; }

        IIxsalinError Error { get; }
    }
}
