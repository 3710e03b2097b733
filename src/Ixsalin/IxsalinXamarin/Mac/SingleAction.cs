/*
 * Generic callback taking one argument of any type, returning nothing.
 */
using System.Reflection;

namespace Ixsalin.IxsalinXamarin.Mac {
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public delegate void SingleAction<T>(T t);
}
