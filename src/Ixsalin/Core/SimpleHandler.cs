using System.Reflection;

namespace Ixsalin.Core
{
    /// <summary>
    /// Simple event handler.
    /// </summary>
    [Obfuscation(Feature = "renaming", Exclude = true)]
    public delegate void SimpleHandler();

    /// <summary>
    /// Simple event handler with a parameter.
    /// </summary>
    [Obfuscation(Feature = "renaming", Exclude = true)]
    public delegate void SimpleHandler<T>(T t);

    /// <summary>
    /// Simple event handler with two parameters.
    /// </summary>
    [Obfuscation(Feature = "renaming", Exclude = true)]
    public delegate void SimpleHandler<T1, T2>(T1 t1, T2 t2);

    /// <summary>
    /// Standard event handler with a parameter.
    /// </summary>
    public delegate void StandardHandler<T>(T t);

    /// <summary>
    /// Reads a value from text.
    /// </summary>
    public delegate bool SmartPropertyReaderFunction<T>(string text, out T value);
}
