/*
 * Adapts a plain delegate to ICommandThreadCommand, running it each time Process is called.
 */
using System;

namespace Ixsalin.Core
{
    public class StandardCommandThreadCommand : ICommandThreadCommand
    {
        Action action;
        public StandardCommandThreadCommand(Action action)
        {
            this.action = action;
        }

        public void Process()
        {
            // A null action would throw NullReferenceException here.
            action.Invoke();
        }
    }
}
