/*
 * Restores the current process's main window through ShowWindow, as a command whose CanExecute
 * always returns true.
 */
using System.Diagnostics;
using System.Windows.Input;
using IxlaZa.Wms.Teacher.ConsoleTask;

namespace IxlaZa.Wms.Plugin.PluginTask
{
    public class ShowDashboardTask : TaskBase, ICommand
    {
        public override bool CanExecute(object parameter)
        {
            return true;
        }

        public override void Execute(object parameter)
        {
            Process currentProcess = Process.GetCurrentProcess();
            // SW_SHOWNORMAL activates the window and returns it from minimized or maximized to its
            // original size and position.
            NativeMethods.ShowWindow(currentProcess.MainWindowHandle, NativeMethods.SW_SHOWNORMAL);
        }
    }
}
