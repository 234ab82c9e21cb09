using System;
using IxlaZa.Wms.Teacher.CommandBus;
using IxlaZa.Wms.Teacher.ConsoleTask;

namespace IxlaZa.Wms.Teacher.ConsoleTask
{
    /// <summary>
    /// A synchronous task that executes a WMS API command and reports the checked state
    /// of its menu item.
    /// </summary>
    public class CheckedSyncCommandTask : SyncCommandTask
    {
        /// <summary>
        /// Exempts this constructor from the compiler's CLS check, which only applies when the
        /// assembly is marked CLS-compliant.
        /// </summary>
        [CLSCompliant(false)]
        public CheckedSyncCommandTask(WmsApiCommand command, StringTableKey menuString) : base(command, menuString)
        {
        }

        [CLSCompliant(false)]
        public CheckedSyncCommandTask(WmsApiCommand command) : base(command)
        {
        }

        /// <summary>
        /// Reads the menu state to determine whether this task should be considered checked.
        /// </summary>
        public bool Checked
        {
            // Read fresh on each access, so it follows the menu's current tick; Console here is
            // not System.Console.
            get { return Console.Singleton.IsMenuItemChecked(Command); }
        }
    }
}
