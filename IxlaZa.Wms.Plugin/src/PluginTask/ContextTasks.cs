/*
 * Wraps five inherited teacher-console context tasks so that each one shows the main tab control's
 * wait cursor while its base Execute runs. Each class adds nothing else: it keeps the inherited
 * behaviour and only brackets it with cursor calls.
 */
using System.Windows.Input;
using IxlaZa.Wms.Teacher.ConsoleTask;

namespace IxlaZa.Wms.Plugin.PluginTask
{
    public class ContextBlockAppsListTask : IxlaZa.Wms.Teacher.ConsoleTask.ContextBlockAppsListTask, ICommand
    {
        /// <summary>
        /// base.Execute does the real work. The order is wait cursor on, then the work, then wait
        /// cursor off.
        /// </summary>
        public override void Execute(object parameter)
        {
            // Switches on the wait cursor before the inherited work starts, so the user sees
            // activity while it runs.
            MainTabControl.Singleton.ShowWaitCursor(true);
            base.Execute(parameter);
            // Restores the normal cursor once base.Execute has returned.
            MainTabControl.Singleton.ShowWaitCursor(false);
        }
    }

    public class ContextBlockAllTask : IxlaZa.Wms.Teacher.ConsoleTask.ContextBlockAllTask, ICommand
    {
        public override void Execute(object parameter)
        {
            MainTabControl.Singleton.ShowWaitCursor(true);
            base.Execute(parameter);
            MainTabControl.Singleton.ShowWaitCursor(false);
        }
    }

    public class ContextAllowListTask : IxlaZa.Wms.Teacher.ConsoleTask.ContextAllowListTask, ICommand
    {
        public override void Execute(object parameter)
        {
            MainTabControl.Singleton.ShowWaitCursor(true);
            base.Execute(parameter);
            MainTabControl.Singleton.ShowWaitCursor(false);
        }
    }

    public class ContextBlockListTask : IxlaZa.Wms.Teacher.ConsoleTask.ContextBlockListTask, ICommand
    {
        public override void Execute(object parameter)
        {
            MainTabControl.Singleton.ShowWaitCursor(true);
            base.Execute(parameter);
            MainTabControl.Singleton.ShowWaitCursor(false);
        }
    }

    public class ContextAllowAppsListTask : IxlaZa.Wms.Teacher.ConsoleTask.ContextAllowAppsListTask, ICommand
    {
        public override void Execute(object parameter)
        {
            // This is the same cursor bracketing as in the four classes above.
            MainTabControl.Singleton.ShowWaitCursor(true);
            base.Execute(parameter);
            MainTabControl.Singleton.ShowWaitCursor(false);
        }
    }
}
