/*
 * Hands the current process's main window handle to Console.Singleton.CommandPipe.SetParentWindow,
 * and reports itself executable only while that pipe is connected.
 */
using System.Diagnostics;
using System.Windows.Input;
using IxlaZa.Wms.Teacher.CommandBus;

namespace IxlaZa.Wms.Teacher.ConsoleTask
{
    public class SetParentWindowTask : TaskBase, ICommand
    {
        public SetParentWindowTask()
        {
            
        }
        public override bool CanExecute(object parameter)
        {
            return Console.Singleton.CommandPipe.IsConnected;
        }

        public override void Execute(object parameter)
        {
            // MainWindowHandle is zero while the process has no main window.
            Process currentProcess = Process.GetCurrentProcess();
            Console.Singleton.CommandPipe.SetParentWindow(currentProcess.MainWindowHandle);
        }
    }
}
