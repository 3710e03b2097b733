/*
 * File path held as a settable value, with a validity flag and an edit action.
 */
using System.Reflection;

namespace Ixsalin.Core
{
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public interface IIxsalinFile
    {
        ISmartHandler<bool> IsValid { get; }
        ISetableSmartHandler<string> Path { get; }
        ISmartAction Edit { get; }
    }
}
