using System;
using System.Collections.Generic;
using System.Windows.Forms;
using IxlaZa.Wms.Plugin.Core;
using IxlaZa.Wms.Teacher;
using IxlaZa.Wms.Teacher.CommandBus;
using System.Globalization;

using System.Threading;
using IxlaZa.Wms.Teacher.ConsoleTask;
using IxlaZa.Wms.Plugin.PluginTask;
using System.Windows.Input;
using Console = IxlaZa.Wms.Teacher.Console;
using MenuItem = IxlaZa.Wms.Teacher.CommandBus.MenuItem;
namespace IxlaZa.Wms.Plugin.Menu
{
    /// <summary>
    /// Manages the overall teacher console menu items and context menus by tracking all the items
    /// in the menu and keeping them up to date. Each tracked item carries a task (a command handler)
    /// to be executed when the item is clicked on. This class creates a ToolStripMenuItem for each
    /// task, as well as some necessary event handlers to make the menu work as intended.
    /// </summary>
    public sealed class MenuManager
    {
        private static MenuManager singleton;

        /// <summary>
        /// Gets the singleton instance of the menu manager.
        /// </summary>
        public static MenuManager Singleton
        {
            get 
            {
                // Creation is not locked; the constructor throws if a second instance is ever
                // made.
                if (singleton == null)
                {
                    singleton = new MenuManager();
                }
                return singleton; 
            }
        }

        /// <summary>
        /// Lock for refreshing the menus, to keep states in sync.
        /// </summary>
        private Mutex RefreshLock = new Mutex();

        /// <summary>
        /// The collection of menu items on every tool strip since there is no universal collection for these.
        /// </summary>
        List<ToolStripItem> ToolStripItems = new List<ToolStripItem>();

        /// <summary>
        /// Gets the collection of tracked items indexed by the menu identifiers of their tasks.
        /// </summary>
        Dictionary<uint, List<ToolStripItem>> TasksByIdentifier = new Dictionary<uint, List<ToolStripItem>>();

        /// <summary>
        /// Constructs a MenuManager instance.
        /// </summary>
        public MenuManager() 
        {
            // Only the Singleton getter may construct; any other call after the instance exists
            // throws.
            if (singleton != null)
            {
                throw new InvalidOperationException("singleton is not null for MenuManager constructor");
            }
        }

        /// <summary>
        /// Filters out keyboard accelerators from a menu item string.
        /// </summary>
        /// <param name="s">The string to filter.</param>
        /// <returns>A string with the accelerators filtered out.</returns>
        public static string FilterAccelerators(string s)
        {
            if (String.IsNullOrEmpty(s))
            {
                return s;
            }
            // Text after the last tab is the shortcut label, so "Blank\tCtrl+B" becomes "Blank";
            // text without a tab is returned as is.
            int tabIndex = s.LastIndexOf('\t');
            
            if (tabIndex == -1)
            {
                return s;
            }
            return s.Substring(0, tabIndex);
        } 

        /// <summary>
        /// Creates a ToolStripMenuItem from the string tables based on a TaskBase subclass and adds it to the collection.
        /// </summary>
        /// <param name="collection">The collection to add the menu item to.</param>
        /// <param name="consoleTask">The type of the task, subclass of TaskBase.</param>
        public static void AddMenuItemFromType(ToolStripItemCollection collection, Type consoleTask)
        {
            // The task instance comes from the task manager, so each menu, context menu and
            // toolbar entry for one type shares that instance.
            TaskBase task = TaskManager.Singleton.GetTask(consoleTask) as TaskBase;
            if (task == null)
            {
                throw new InvalidCastException("Unable to cast to a SimpleSyncTask in CreateMenuItemFromType");
            }
            try
            {
                ToolStripMenuItem item = new ToolStripMenuItem
                {
                    Text = FilterAccelerators(Console.Singleton.GetString(task.MenuString)),
                    Tag = task,
                };
                // A task whose string is not in the table throws KeyNotFoundException before this
                // line, so the entry is left out silently.
                collection.Add(item);
            }
            catch (KeyNotFoundException)
            {
                // ignore missing strings
            }
        }

        /// <summary>
        /// Initializes the main menu items, the context menu items, and the toolbar items.
        /// </summary>
        public static void Initialize()
        {
            MainMenu.Initialize();
            ListViewContextMenu.Initialize();
            ToolbarMenu.Initialize();
            // This runs after all three menus exist, so refresh responses only arrive once their
            // items are tracked.
            Console.Singleton.CommandPipe.ResponseManager.UpdateMenus += new UpdateMenusResponseEventHandler(ResponseManager_OnUpdateMenusResponse);
        }

        /// <summary>
        /// Event handler for the UpdateMenusResponse that refreshes the menu items of the updated tasks.
        /// </summary>
        /// <param name="sender">The command manager line sending the response.</param>
        /// <param name="e">The parsed event arguments from the response.</param>
        static void ResponseManager_OnUpdateMenusResponse(object sender, UpdateMenusResponseEventArgs e)
        {
            foreach (MenuItem item in e.MenuItems)
            {
                try
                {
                    // Ids with no tracked items throw KeyNotFoundException here, and that is
                    // caught and skipped. On a reconnect the UI thread adds items meanwhile, so a
                    // copy is taken under the lock that it adds under.
                    ToolStripItem[] menuList;
                    Singleton.RefreshLock.WaitOne();
                    try
                    {
                        menuList = Singleton.TasksByIdentifier[item.Id].ToArray();
                    }
                    finally
                    {
                        Singleton.RefreshLock.ReleaseMutex();
                    }
                    foreach (ToolStripItem menuItem in menuList)
                    {
                        // Every item sharing the task's menu string is refreshed, so an entry in
                        // the context menu and toolbar stays in step.
                        Singleton.RefreshToolStripItem(menuItem);
                    }
                }
                catch (KeyNotFoundException)
                {
                    // ignore, this is perfectly normal
                }
            }
        }

        /// <summary>
        /// Cleans up resources used in the menu hierarchy.
        /// </summary>
        public void Uninitialize()
        {
            // The tracked list and the id index are cleared under the lock so a concurrent add does
            // not see them half emptied, and menu updates no longer reach the items torn down.
            Console.Singleton.CommandPipe.ResponseManager.UpdateMenus -= new UpdateMenusResponseEventHandler(ResponseManager_OnUpdateMenusResponse);
            RefreshLock.WaitOne();
            ToolStripItems.Clear();
            TasksByIdentifier.Clear();
            RefreshLock.ReleaseMutex();

            ToolbarMenu.Uninitialize();
            ListViewContextMenu.Uninitialize();
            MainMenu.Uninitialize();
        }

        /// <summary>
        /// Adds a ToolStripItem to the collection of all ToolStripItems, wiring up the event handlers for updates and commands.
        /// </summary>
        /// <param name="item">The ToolStripItem instance to add to the collection.</param>
        public void AddToolStripItem(ToolStripItem item)
        {
            try
            {
                // The lock is a Mutex, which one thread may take again, so the recursive calls and
                // the calls from AddMenu do not deadlock.
                RefreshLock.WaitOne();

                if (item == null)
                {
                    throw new InvalidOperationException("item is null in AddMenu");
                }
                ToolStripItems.Add(item);

                if (item.Tag != null)
                {
                    // Removing the handler first means an item added twice still runs its task
                    // only once per click.
                    item.Click -= new EventHandler(toolStripItem_Click);
                    item.Click += new EventHandler(toolStripItem_Click);

                    // Any non-null Tag is assumed to be a TaskBase that also implements ICommand;
                    // other tags would throw here.
                    ICommand command = item.Tag as ICommand;
                    TaskBase task = item.Tag as TaskBase;
                    // Items are grouped by their menu string id, which is also the id in menu
                    // update responses.
                    if (!TasksByIdentifier.ContainsKey((uint)task.MenuString))
                    {
                        TasksByIdentifier[(uint)task.MenuString] = new List<ToolStripItem>();
                    }
                    TasksByIdentifier[(uint)task.MenuString].Add(item);

                    // The initial state comes from the task now, before any update response
                    // arrives.
                    item.Enabled = command.CanExecute(null);
                }

                // Nested drop-down items are added one at a time, so every level gets its handler
                // and index entry.
                if (item is ToolStripDropDownItem)
                {
                    ToolStripDropDownItem dropDownItem = item as ToolStripDropDownItem;
                    foreach (ToolStripItem dropDownSubItem in dropDownItem.DropDownItems)
                    {
                        AddToolStripItem(dropDownSubItem);
                    }
                }
            }
            finally
            {
                RefreshLock.ReleaseMutex();
            }
        }

        /// <summary>
        /// Adds the sub menus and sub-items of the specified top-level menu to the collection of menu items, wiring up the event handlers for updates and commands.
        /// </summary>
        /// <param name="menu">The menu to recursively add with its event handlers to the collection.</param>
        public void AddMenu(ToolStripMenuItem menu)
        {
            // add menuItem to the tracked collection of menu items
            try
            {
                // The lock is held while all top-level items are added, so a refresh does not
                // interleave with registration.
                RefreshLock.WaitOne();

                if (menu == null)
                {
                    throw new InvalidOperationException("menu is null in AddMenu");
                }
                // Only the drop-down children are tracked; the top-level menu item itself is not.
                foreach (ToolStripItem item in menu.DropDownItems)
                {
                    AddToolStripItem(item);
                }
            }
            finally
            {
                RefreshLock.ReleaseMutex();
            }
        }

        /// <summary>
        /// Adds the top-level items of a ContextMenu to the collection of menu items, wiring up the event handlers for updated and commands.
        /// </summary>
        /// <param name="menu">The ContextMenu to recursively add with its event hanlders to the collection.</param>
        public void AddContextMenuStrip(ContextMenuStrip menu)
        {
            // add menuItem to the tracked collection of menu items
            try
            {
                RefreshLock.WaitOne();
                if (menu == null)
                {
                    throw new InvalidOperationException("menu is null in AddContextMenuStrip");
                }
                foreach (ToolStripItem item in menu.Items)
                {
                    AddToolStripItem(item);
                }
            }
            finally
            {
                RefreshLock.ReleaseMutex();
            }
        }

        /// <summary>
        /// Adds all the items in the tool strip to the menu.
        /// </summary>
        /// <param name="toolStrip">The tool strip.</param>
        public void AddToolStrip(ToolStrip toolStrip)
        {
            // add menuItem to the tracked collection of menu items
            try
            {
                RefreshLock.WaitOne();
                if (toolStrip == null)
                {
                    throw new InvalidOperationException("toolStrip is null in AddToolStrip");
                }
                foreach (ToolStripItem item in toolStrip.Items)
                {
                    AddToolStripItem(item);
                }
            }
            finally
            {
                RefreshLock.ReleaseMutex();
            }
        }

        /// <summary>
        /// Sets the Enabled and Checked state of a ToolStripItem and its sub items based on the current state of the associated tasks.
        /// </summary>
        private void RefreshToolStripItem(ToolStripItem item)
        {
            ICommand command = item.Tag as ICommand;
            // Set inside the main-thread delegate and read after it, so it only counts if that
            // delegate has run by then.
            bool notify = false;

            if (item is ToolStripMenuItem)
            {
                ToolStripMenuItem menuItem = item as ToolStripMenuItem;
                bool enabled = false;
                // An item without a command, such as a submenu parent, stays enabled.
                if (command != null)
                {
                    enabled = command.CanExecute(null);
                }
                else
                {
                    enabled = true;
                }
                // The state is worked out on the calling thread, then written on the UI thread,
                // since update responses may come from another thread.
                MainTabControl.ExecuteOnMainThread(() =>
                {
                    // Writing and invalidating only on a change keeps redraws and the change
                    // notice to real changes.
                    if (item.Enabled != enabled)
                    {
                        item.Enabled = enabled;
                        if (item.Visible)
                        {
                            item.Invalidate();
                        }
                        notify = true;
                    }

                    // Both checked task kinds are handled the same way; an item is checked only
                    // when its task says so.
                    if (command is CheckedSyncCommandTask)
                    {
                        CheckedSyncCommandTask task = (command as CheckedSyncCommandTask);
                        bool isChecked = task.Checked;
                        if (menuItem.Checked != isChecked)
                        {
                            menuItem.Checked = isChecked;
                            if (item.Visible)
                            {
                                item.Invalidate();
                            }
                            notify = true;
                        }
                    }
                    if (command is CheckedAsyncCommandTask)
                    {
                        CheckedAsyncCommandTask task = (command as CheckedAsyncCommandTask);
                        bool isChecked = task.Checked;
                        if (menuItem.Checked != isChecked)
                        {
                            menuItem.Checked = isChecked;
                            if (item.Visible)
                            {
                                item.Invalidate();
                            }
                            notify = true;
                        }
                    }
                }, MainTabControl.Singleton.MainMenu);

                // Children are refreshed after the parent and each one asks its own task.
                if (menuItem.HasDropDownItems)
                {
                    foreach (ToolStripItem dropDown in menuItem.DropDownItems)
                    {
                        RefreshToolStripItem(dropDown);
                    }
                }
            }
            else // not a ToolStripMenuItem
            {
                // Drop-down buttons are skipped; only plain toolbar buttons are refreshed here.
                if (!(item is ToolStripDropDownButton) && item is ToolStripButton)
                {
                    ToolStripButton buttonItem = item as ToolStripButton;
                    bool enabled = false;
                    if (command != null)
                    {
                        enabled = command.CanExecute(null);
                    }
                    else
                    {
                        enabled = true;
                    }

                    // The state is asked again only when it differs from the button's.
                    if (buttonItem.Enabled != enabled)
                    {
                        if (command != null)
                        {
                            enabled = command.CanExecute(null);
                        }
                        else
                        {
                            enabled = true;
                        }
                        MainTabControl.ExecuteOnMainThread(() =>
                        {
                            buttonItem.Enabled = enabled;
                            if (item.Visible)
                            {
                                item.Invalidate();
                            }
                            notify = true;
                        }, MainTabControl.Singleton.MainMenu);
                    }
                }
            }

            // The change notice goes out only for sync command tasks and only when a state
            // changed.
            if (notify)
            { 
                if (command is SyncCommandTask)
                {
                    (command as SyncCommandTask).OnCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Handles the Click event for a ToolStripItem by finding the associated command task and executing it asynchronously.
        /// </summary>
        /// <param name="sender">ToolstripItem.</param>
        /// <param name="e">Event args.</param>
        void toolStripItem_Click(object sender, EventArgs e)
        {
            ToolStripItem item = sender as ToolStripItem;
            ICommand command = item.Tag as ICommand;

            // Every item that gets this handler has a Tag, so a null command means a Tag that is
            // not a command.
            if (command == null)
            {
                string exceptionString = String.Format(CultureInfo.CurrentCulture, "command is null for toolstripitem handler: {0}", item.Text);
                throw new InvalidOperationException(exceptionString);
            }
            // The task runs on its own thread so the UI does not block; any result must be sent
            // back to the UI thread by the task.
            Thread t = new Thread(() =>
            {
                command.Execute(null);
            });
            t.Start();
        }
    }
}
