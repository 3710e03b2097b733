/*
 * Runs the latest command on a named background thread and delivers its result through the timing
 * helper's repeated OnCycle. SetComamnd replaces any pending command under the lock and signals.
 * The worker takes and clears that command, runs it and stores the result. OnCycle then takes and
 * clears the result and raises Completed with it. Only one pending command and one result are
 * held, so newer ones overwrite older ones.
 */
using System.Threading;

namespace Ixsalin.Core
{
    public class CommandThread<T> where T : class
    {
        #region Constructors, Initializations(s)

        public CommandThread(ITimingHelper timing, string name)
        {
            this.timing = timing;
            timing.AddRepeat(OnCycle, "CommandThread");

            padlock = new object();

            are = new AutoResetEvent(false);

            // Set before the thread starts, so a Shutdown made at once is not undone by the worker.
            isRunning = true;
            ThreadStart ts = new ThreadStart(CT_Run);
            thread = new Thread(ts);
            thread.Name = name;
            thread.Start();
        }

        public void Shutdown()
        {
            isRunning = false;

            // With the cycle callback removed, a result that finishes after shutdown is never
            // raised.
            timing.Remove(OnCycle);

            are.Set();
        }

        #endregion
    
        #region Public Methods

        void OnCycle()
        {
            var tmp = default(T);
            lock (padlock)
            {
                // A null result raises nothing; this covers having no finished command, a command
                // that threw and a command that returned null.
                if (result == null)
                    return;
                tmp = result;
                result = null;
            }

            Tools.FireHandler(Completed, tmp);
        }

        public void SetComamnd(ICommandThreadCommand<T> command)
        {
            // A command set before the worker picks up the previous one replaces it, so the
            // previous one never runs.
            lock (padlock)
                this.command = command;

            are.Set();
        }
    
        #endregion
    
        #region Hanlder Implement: StandardHandler<T> Completed

        public event StandardHandler<T> Completed;

        #endregion
    
        #region Counter Thread Methods & Privates

        void CT_Run()
        {
            while (isRunning)
            {
                if (are.WaitOne())
                {
                    if (!isRunning)
                        return;
                    ICommandThreadCommand<T> tmpCommand = null;
                    lock (padlock)
                    {
                        tmpCommand = command;
                        command = null;
                    }

                    if(tmpCommand != null)
                    {
                        var tmpResult = default(T);
                        try
                        {
                            tmpResult = tmpCommand.Process();
                        }
                        catch(System.Exception e)
                        {
                            CrashReporter.WriteException("CommandThread-CT_Run", e);
                        }

                        // After an exception tmpResult is still null, which OnCycle treats as no
                        // result.
                        lock(padlock)
                            result = tmpResult;
                    }

                }
            }

        }
    
        ITimingHelper timing;
        ICommandThreadCommand<T> command;
        object padlock;
        T result;
        Thread thread;
        bool isRunning = false;
        AutoResetEvent are;
        #endregion
    }
}
