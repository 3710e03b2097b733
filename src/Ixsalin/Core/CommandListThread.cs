/*
 * Runs queued commands on one named background thread. AddComamnd appends to a SwitchList and
 * signals an AutoResetEvent. The worker wakes, takes the current batch with Switch and processes
 * it in order, logging and skipping any command that throws. Shutdown clears the running flag and
 * signals, so the worker exits on its next wake.
 */
using System.Threading;

namespace Ixsalin.Core
{
    public class CommandListThread : ICommandThread
    {

        #region Constructors, Initializations(s)

        public CommandListThread(string name)
        {
            are = new AutoResetEvent(false);

            commands = new SwitchList<ICommandThreadCommand>();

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

            are.Set();
        }

        #endregion

        #region Public Methods

        public void AddComamnd(ICommandThreadCommand command)
        {
            commands.Add(command);

            // An auto-reset event merges several Sets into one wake, which is why the worker
            // processes a whole batch each time it wakes.
            are.Set();
        }
        #endregion

        #region Counter Thread Methods & Privates

        void CT_Run()
        {
            while (isRunning)
            {
                if (are.WaitOne())
                {
                    // Commands still queued when Shutdown wakes the thread are never run.
                    if (!isRunning)
                        return;

                    var list = commands.Switch();

                        if(list.Count > 0)
                        {
                            foreach (var command in list)
                            {
                                try
                                {
                                    command.Process();
                                }
                                catch(System.Exception e)
                                {
                                    CrashReporter.WriteException("CommandListThread-CT_Run", e);
                                }
                            }
                        }
                }
            }
        }

        SwitchList<ICommandThreadCommand> commands;
        Thread thread;
        bool isRunning = false;
        AutoResetEvent are;
        #endregion
    }
}
