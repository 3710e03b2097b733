using System;
using System.Windows.Input;
using Ixsalin.Core;

namespace Ixsalin.IxsalinXamarin.Mac.Controls
{
    /// <summary>
    /// Command that performs an action when executed. It can always execute: the controls that use
    /// it set their enabled state from the action's CanPerform themselves.
    /// </summary>
    public class SimpleCommand : ICommand
    {
        private readonly Action execute;

        public SimpleCommand(ISmartAction action) : this(() => action.Perform())
        {
        }

        public SimpleCommand(Action execute)
        {
            this.execute = execute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            execute();
        }
    }
}
