using IxlaZa.Wms.Plugin.PluginTask;

namespace IxlaZa.Wms.Plugin.Core
{
    /// <summary>
    /// The class the dashboard loads the classroom tab through.
    /// </summary>
    public static class ClassroomTab
    {
        /// <summary>
        /// Registers the tab's tasks and returns the tab for the dashboard to place on its window.
        /// </summary>
        public static MainTabControl Create()
        {
            TaskManager.Singleton.Initialize();
            return MainTabControl.Singleton;
        }
    }
}
