/*
 * Minimizes the current process's main window through the Win32 ShowWindow call, as a command
 * whose CanExecute always returns true.
 */
using System.Diagnostics;
using System.Windows.Input;
using IxlaZa.Wms.Teacher.ConsoleTask;

namespace IxlaZa.Wms.Plugin.PluginTask
{
    public class MinimizeDashboardTask : TaskBase, ICommand
    {
        public override bool CanExecute(object parameter)
        {
            return true;
        }

        public override void Execute(object parameter)
        {
            Process currentProcess = Process.GetCurrentProcess();
            // SW_SHOWMINIMIZED activates the window and displays it minimized.
            NativeMethods.ShowWindow(currentProcess.MainWindowHandle, NativeMethods.SW_SHOWMINIMIZED);
        }
    }
}
