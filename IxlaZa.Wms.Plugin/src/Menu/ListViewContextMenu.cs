/*
 * Builds the one context menu shown for the students list and hands it to MenuManager, which
 * attaches click handlers and keeps each item's enabled state current. CreateContextMenu adds task
 * items in fixed groups separated by separators. AddMenuItemFromType takes each item's text from
 * the string table and skips any task whose string is missing. Initialize must run before
 * Uninitialize, and it can run again only after Uninitialize has set the menu back to null.
 */
using System;
using System.Windows.Forms;
using IxlaZa.Wms.Teacher;
using IxlaZa.Wms.Teacher.ConsoleTask;
using Console = IxlaZa.Wms.Teacher.Console;
namespace IxlaZa.Wms.Plugin.Menu
{
    /// <summary>
    /// The context menu seen when right clicking in the students list.
    /// </summary>
    public class ListViewContextMenu
    {
        /// <summary>
        /// Gets the context menu to be displayed in the students list.
        /// </summary>
        public static ContextMenuStrip ContextMenuStrip
        {
            // A null value means the menu is not built, and Initialize relies on that to refuse a
            // second build.
            get;
            // Only Initialize and Uninitialize assign this, so callers can read the menu but
            // cannot replace it.
            private set;
        }

        /// <summary>
        /// Initializes the items in the menu.
        /// </summary>
        public static void Initialize()
        {
            // A second build would register a second set of items with MenuManager, so a repeat
            // call throws instead.
            if (ContextMenuStrip != null)
            {
                throw new InvalidOperationException("Initalize called more than once for ListViewContextMenu");
            }
            // The menu must be complete before it is registered, because AddContextMenuStrip walks
            // menu.Items only once. Items added afterwards would get no click handler and no
            // enabled-state refresh.
            ContextMenuStrip = CreateContextMenu();
            MenuManager.Singleton.AddContextMenuStrip(ContextMenuStrip);
        }

        /// <summary>
        /// Does any neccesary cleanup work for the context menu.
        /// </summary>
        public static void Uninitialize()
        {
            // Disposing the strip also disposes the items it owns; MenuManager.Uninitialize clears
            // its tracked references to them before calling this.
            if (ContextMenuStrip != null)
            {
                ContextMenuStrip.Dispose();
            }
            // Resetting to null lets a later Initialize build and register a fresh menu without
            // throwing.
            ContextMenuStrip = null;
        }

        /// <summary>
        /// Creates the default context menu layout.
        /// </summary>
        /// <returns>The new context menu instance.</returns>
        protected static ContextMenuStrip CreateContextMenu()
        {
            ContextMenuStrip menu = new ContextMenuStrip();

            // If the task manager returns something that is not a TaskBase, this throws
            // InvalidCastException, and Initialize fails before anything is registered.
            MenuManager.AddMenuItemFromType(menu.Items, typeof(ShowTeacherScreenDefaultTask));
            MenuManager.AddMenuItemFromType(menu.Items, typeof(StopShowingTeacherScreenTask));
            // The separator key's string is "-", which Add turns into a ToolStripSeparator; it has
            // no Tag, so it gets no click handler.
            menu.Items.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));
            MenuManager.AddMenuItemFromType(menu.Items, typeof(RemoteAssistanceTask));
            menu.Items.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));
            MenuManager.AddMenuItemFromType(menu.Items, typeof(ShowStudentScreenToStudentsTask));
            MenuManager.AddMenuItemFromType(menu.Items, typeof(StopShowingStudentTask));
            menu.Items.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));
            
            MenuManager.AddMenuItemFromType(menu.Items, typeof(BlankScreenTask));
            MenuManager.AddMenuItemFromType(menu.Items, typeof(UnblankScreenTask));
            menu.Items.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));
            
            MenuManager.AddMenuItemFromType(menu.Items, typeof(BlockInternetTask));
            MenuManager.AddMenuItemFromType(menu.Items, typeof(UnblockInternetTask));
            menu.Items.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));

            MenuManager.AddMenuItemFromType(menu.Items, typeof(LimitApplicationsTask));
            MenuManager.AddMenuItemFromType(menu.Items, typeof(RemoveApplicationLimitingTask));
            menu.Items.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));

            MenuManager.AddMenuItemFromType(menu.Items, typeof(LimitPrintingTask));
            MenuManager.AddMenuItemFromType(menu.Items, typeof(RemovePrintLimitingTask));
            menu.Items.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));

            MenuManager.AddMenuItemFromType(menu.Items, typeof(LimitUsbTask));
            MenuManager.AddMenuItemFromType(menu.Items, typeof(RemoveUsbLimitingTask));
            menu.Items.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));

            MenuManager.AddMenuItemFromType(menu.Items, typeof(ChatTask));
            MenuManager.AddMenuItemFromType(menu.Items, typeof(SendStudentAMessageTask));
            menu.Items.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));

            MenuManager.AddMenuItemFromType(menu.Items, typeof(ClearStudentQuestionTask));
            menu.Items.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));

            MenuManager.AddMenuItemFromType(menu.Items, typeof(SendFilesToStudentTask));
            MenuManager.AddMenuItemFromType(menu.Items, typeof(CollectFilesFromStudentTask));
            // The Contains check is ordinal and case-sensitive, so the home-folder item is left
            // out only when the exact text "Insight" appears in the product name.
            if (!Teacher.Console.ProductName.Contains("Insight"))
            {
                MenuManager.AddMenuItemFromType(menu.Items, typeof(OpenStudentHomeFolderTask));
            }
            menu.Items.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));

            MenuManager.AddMenuItemFromType(menu.Items, typeof(StudentInternetHistoryTask));
            MenuManager.AddMenuItemFromType(menu.Items, typeof(StudentKeystrokeHistoryTask));
            MenuManager.AddMenuItemFromType(menu.Items, typeof(ShowStudentsRunningProgramsTask));
            menu.Items.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));

            // The properties item ends the menu, so no separator follows it.
            MenuManager.AddMenuItemFromType(menu.Items, typeof(StudentPropertiesTask));

            return menu;
        }
    }
}
