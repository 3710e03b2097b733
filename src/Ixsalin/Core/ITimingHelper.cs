using System;

namespace Ixsalin.Core
{
    /// <summary>
    /// Describes a method to activate actions.
    /// </summary>
    public interface ITimingHelper
    {
        /// <summary>
        /// Current app time, as converted from a <see cref="System.Environment.TickCount"/>.
        /// </summary>
        /// <returns>Current app time.</returns>
        DateTime GetTime();

        /// <summary>
        /// Removes an action if it exists.
        /// </summary>
        /// <param name="action">Action to remove.</param>
        void Remove(Action action);

        /// <summary>
        /// Add an action to be performed repeatedly. If this action already exists in the helper, its information will be updated instead.
        /// </summary>
        /// <param name="action">Action to be performed. We recommend making this a lambda expression.</param>
        /// <param name="repeat">Duration of repeat- this is recalculated when the action is performed.</param>
        /// <param name="startTime">Time at which the action should start. If the start time is in the past, it will be set to <see cref="DateTime.Now"/> and the <paramref name="repeat"/> will be regenerated (so that the first time the action is performed will be at the correct expected time).</param>
        void AddRepeat(Action action, ITimingRepeat repeat, DateTime startTime, string name);

        /// <summary>
        /// Call an action in the next update cycle (i.e. happens at most once).
        /// </summary>
        /// <param name="action">Action to be performed. We recommend making this a lambda expression.</param>
        void CallNextCycle(Action action);

        /// <summary>
        /// Call an action in the next update cycle (i.e. happens at most once).
        /// </summary>
        /// <param name="action">Action to be performed. We recommend making this a lambda expression.</param>
        /// <param name="t">Parameter to pass to the action.</param>
        void CallNextCycle<T>(Action<T> action, T t);

        /// <summary>
        /// Call an action in the next update cycle (i.e. happens at most once).
        /// </summary>
        /// <param name="action">Action to be performed. We recommend making this a lambda expression.</param>
        /// <param name="t1">First parameter to pass to the action.</param>
        /// <param name="t2">Second parameter to pass to the action.</param>
        void CallNextCycle<T1, T2>(Action<T1, T2> action, T1 t1, T2 t2);
    }
}
