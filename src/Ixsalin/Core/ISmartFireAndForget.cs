using System;
using System.Reflection;

namespace Ixsalin.Core
{
    /// <summary>
    /// Represents a special object that can consume an event, then perform a function that will not be interrupted with parameters set in a thread-safe manner.
    /// </summary>
    /// <typeparam name="T">Type of data.</typeparam>
    [Obfuscation(Feature = "renaming", Exclude = true)]
    public interface ISmartFireAndForget<T> : ISimpleUpdatable<T>
    {
        /// <summary>
        /// Perform an action on the data.
        /// </summary>
        /// <param name="action">Action to perform.</param>
        void PerformOnLatest(Action<T> action);

        /// <summary>
        /// Perform a function on the data.
        /// </summary>
        /// <typeparam name="Ret">Type of data returned.</typeparam>
        /// <param name="func">Function to perform.</param>
        /// <returns>Data returned by the function.</returns>
        Ret PerformOnLatest<Ret>(Func<T, Ret> func);

        /// <summary>
        /// Perform a function on the data.
        /// </summary>
        /// <typeparam name="P1">Type of first parameter.</typeparam>
        /// <typeparam name="Ret">Type of data returned.</typeparam>
        /// <param name="func">Function to perform.</param>
        /// <param name="p1">First parameter.</param>
        /// <returns>Data returned by the function.</returns>
        Ret PerformOnLatest<P1, Ret>(Func<T, P1, Ret> func, P1 p1);

        /// <summary>
        /// Perform a function on the data.
        /// </summary>
        /// <typeparam name="P1">Type of first parameter.</typeparam>
        /// <typeparam name="P2">Type of second parameter.</typeparam>
        /// <typeparam name="Ret">Type of data returned.</typeparam>
        /// <param name="func">Function to perform.</param>
        /// <param name="p1">First parameter.</param>
        /// <param name="p2">Second parameter.</param>
        /// <returns>Data returned by the function.</returns>
        Ret PerformOnLatest<P1, P2, Ret>(Func<T, P1, P2, Ret> func, P1 p1, P2 p2);
    }
}
