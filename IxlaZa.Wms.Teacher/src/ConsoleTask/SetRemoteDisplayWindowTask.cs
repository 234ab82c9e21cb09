using System;
using System.Windows.Input;
using IxlaZa.Wms.Teacher.CommandBus;

namespace IxlaZa.Wms.Teacher.ConsoleTask
{
    /// <summary>
    /// Gives the teacher program the window it draws a student's screen into, over the command
    /// pipe. The parameter is that window's handle.
    /// </summary>
    public class SetRemoteDisplayWindowTask : TaskBase, ICommand
    {
        public override bool CanExecute(object parameter)
        {
            return Console.Singleton.CommandPipe.IsConnected;
        }

        public override void Execute(object parameter)
        {
            Console.Singleton.CommandPipe.SetRemoteDisplayWindow((IntPtr)parameter);
        }
    }
}
