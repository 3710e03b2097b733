namespace Ixsalin.Core
{
    /// <summary>
    /// Describes the performance of the sections describing the performance of the program.
    /// </summary>
    public interface IPerformance : System.Collections.Generic.IEnumerable<IPerformanceSection>, ISimpleUpdatable
    {
        /// <summary>
        /// Prints all info messages.
        /// </summary>
        void PrintAll();
        
        /// <summary>
        /// Resets all of the containing <see cref="IPerformanceSection"/>.
        /// </summary>
        void Reset();

        /// <summary>
        /// Adds sections from an enum.
        /// </summary>
        /// <typeparam name="T">Enum of sections to be added.</typeparam>
        void AddSections<T>() where T : struct, System.IConvertible;

        /// <summary>
        /// Saves the current performance to disk.
        /// </summary>
        /// <param name="path"></param>
        void SaveCurrent(string path);

        /// <summary>
        /// Start recording the performance for the section associated with the enumeration.
        /// </summary>
        /// <param name="e"></param>
        void Start(System.Enum e);

        /// <summary>
        /// Stop recording the performance for the section associated with the enumeration.
        /// </summary>
        /// <param name="e"></param>
        void Stop(System.Enum e);

        /// <summary>
        /// Recording the time taken to perform an action.
        /// </summary>
        /// <param name="e"></param>
        /// <param name="action"></param>
        void TimeAction(System.Enum e, System.Action action);

        /// <summary>
        /// Recording the time taken to perform an action with parameter.
        /// </summary>
        /// <typeparam name="P1"></typeparam>
        /// <param name="e"></param>
        /// <param name="action"></param>
        /// <param name="p1"></param>
        void TimeAction<P1>(System.Enum e, System.Action<P1> action, P1 p1);
        
        /// <summary>
        /// Recording the time taken to perform an action with parameter.
        /// </summary>
        /// <typeparam name="P1"></typeparam>
        /// <typeparam name="P2"></typeparam>
        /// <param name="e"></param>
        /// <param name="action"></param>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        void TimeAction<P1, P2>(System.Enum e, System.Action<P1, P2> action, P1 p1, P2 p2);

        /// <summary>
        /// Recording the time taken to perform an action with parameter.
        /// </summary>
        /// <typeparam name="P1"></typeparam>
        /// <typeparam name="P2"></typeparam>
        /// <typeparam name="P3"></typeparam>
        /// <param name="e"></param>
        /// <param name="action"></param>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <param name="p3"></param>
        void TimeAction<P1, P2, P3>(System.Enum e, System.Action<P1, P2, P3> action, P1 p1, P2 p2, P3 p3);
        
        /// <summary>
        /// Recording the time taken to perform a function.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="e"></param>
        /// <param name="func"></param>
        /// <returns></returns>
        T TimeFunction<T>(System.Enum e, System.Func<T> func);

        /// <summary>
        /// Recording the time taken to perform a function with parameter.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <typeparam name="P1"></typeparam>
        /// <param name="e"></param>
        /// <param name="func"></param>
        /// <param name="p1"></param>
        /// <returns></returns>
        T TimeFunction<T, P1>(System.Enum e, System.Func<P1, T> func, P1 p1);

        /// <summary>
        /// Recording the time taken to perform a function with parameter.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <typeparam name="P1"></typeparam>
        /// <typeparam name="P2"></typeparam>
        /// <param name="e"></param>
        /// <param name="func"></param>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <returns></returns>
        T TimeFunction<T, P1, P2>(System.Enum e, System.Func<P1, P2, T> func, P1 p1, P2 p2);

        /// <summary>
        /// Recording the time taken to perform a function with parameter.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <typeparam name="P1"></typeparam>
        /// <typeparam name="P2"></typeparam>
        /// <typeparam name="P3"></typeparam>
        /// <param name="e"></param>
        /// <param name="func"></param>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <param name="p3"></param>
        /// <returns></returns>
        T TimeFunction<T, P1, P2, P3>(System.Enum e, System.Func<P1, P2, P3, T> func, P1 p1, P2 p2, P3 p3);

        /// <summary>
        /// Find the <see cref="IPerformanceSection"/> associated with the enumberation.
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        IPerformanceSection Find(System.Enum e);

        /// <summary>
        /// Fire the updated event.
        /// </summary>
        void FireUpdated();
    }

    /// <summary>
    /// A section of the overall performance.
    /// </summary>
    public interface IPerformanceSection
    {
        /// <summary>
        /// Name of the sections for display reasons.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Statistics for the section's timing.
        /// </summary>
        IStats Stats { get; }

        /// <summary>
        /// Run time of the last instance of the section running.
        /// </summary>
        double LastRunTime { get; }
        
        /// <summary>
        /// Start this instance in process of running.
        /// </summary>
        void Start();

        /// <summary>
        /// Stop this instance in process of running.
        /// </summary>
        void Stop();
    }
}
