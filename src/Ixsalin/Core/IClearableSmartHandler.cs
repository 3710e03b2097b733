/*
 * A smart handler whose held value can be cleared by calling ClearValue.
 */
using System.Reflection;

namespace Ixsalin.Core
{
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public interface IClearableSmartHandler
    {
        void ClearValue();
    }
}
