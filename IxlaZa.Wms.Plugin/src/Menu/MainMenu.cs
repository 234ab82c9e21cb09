/*
 * Builds the top-level teacher console menus (demonstrate, monitor, restrict, administer, view and
 * help) and holds them in static properties so later code can reach them. Initialize creates each
 * menu through a private Create method and hands it to MenuManager.Singleton straight away, one
 * menu at a time. Uninitialize disposes and clears each stored menu, which re-opens the guard in
 * Initialize. Each Create method sets its label from the Console string table and fills its
 * drop-down by passing task types to MenuManager.AddMenuItemFromType, with separator entries
 * between groups. Console here is the alias for IxlaZa.Wms.Teacher.Console, not System.Console.
 */
using System;
using System.Windows.Forms;
using IxlaZa.Wms.Plugin.PluginTask;
using IxlaZa.Wms.Teacher;
using IxlaZa.Wms.Teacher.ConsoleTask;
using Console = IxlaZa.Wms.Teacher.Console;

namespace IxlaZa.Wms.Plugin.Menu
{
    /// <summary>
    /// Represents the main menu objects.
    /// </summary>
    public static class MainMenu
    {
        /// <summary>
        /// Gets the main demonstrate menu object.
        /// </summary>
        public static ToolStripMenuItem DemonstrateMenu { get; private set; }
        /// <summary>
        /// Gets the main monitor menu object.
        /// </summary>
        public static ToolStripMenuItem MonitorMenu { get; private set; }
        /// <summary>
        /// Gets the main restrict menu object.
        /// </summary>
        public static ToolStripMenuItem RestrictMenu { get; private set; }
        /// <summary>
        /// Gets the main admin menu object.
        /// </summary>
        public static ToolStripMenuItem AdministerMenu { get; private set; }
        /// <summary>
        /// Gets the main view menu object.
        /// </summary>
        public static ToolStripMenuItem ViewMenu { get; private set; }
        /// <summary>
        /// Gets the main help menu object.
        /// </summary>
        public static ToolStripMenuItem HelpMenu { get; private set; }

        /// <summary>
        /// Initializes the main menus.
        /// </summary>
        public static void Initialize()
        {
            // DemonstrateMenu is the first property assigned below, so its being set is the only
            // sign of an earlier call; the other five properties are not checked.
            if (DemonstrateMenu != null)
            {
                // A second call would build a fresh set of menus, register them with MenuManager
                // again and overwrite the stored references, so it is refused instead.
                throw new InvalidOperationException("Initalize called more than once for MainMenu");
            }

            // Each menu is built and registered before the next one is created, so registration
            // follows this sequence: demonstrate, monitor, restrict, administer, view, help.
            DemonstrateMenu = CreateDemonstrateMenu();
            MenuManager.Singleton.AddMenu(DemonstrateMenu);
            MonitorMenu = CreateMonitorMenu();
            MenuManager.Singleton.AddMenu(MonitorMenu);
            RestrictMenu = CreateRestrictMenu();
            MenuManager.Singleton.AddMenu(RestrictMenu);
            AdministerMenu = CreateAdministerMenu();
            MenuManager.Singleton.AddMenu(AdministerMenu);
            ViewMenu = CreateViewMenu();
            MenuManager.Singleton.AddMenu(ViewMenu);
            HelpMenu = CreateHelpMenu();
            MenuManager.Singleton.AddMenu(HelpMenu);
        }

        /// <summary>
        /// Un-initializes the main menu.
        /// </summary>
        public static void Uninitialize()
        {
            // Each property is checked for null on its own, so this method does nothing on a
            // second call or before Initialize. It also handles a set where only some menus were
            // stored.
            if (DemonstrateMenu != null)
            {
                // Setting DemonstrateMenu back to null is what lets Initialize run again without
                // throwing.
                DemonstrateMenu.Dispose();
                DemonstrateMenu = null;
            }

			// The remaining menus follow the same dispose-then-clear pattern, one block per
			// property, in the same order as they were created.
			if (MonitorMenu != null)
			{
				MonitorMenu.Dispose();
				MonitorMenu = null;
			}

			if (RestrictMenu != null)
			{
				RestrictMenu.Dispose();
				RestrictMenu = null;
			}

			if (AdministerMenu != null)
			{
				AdministerMenu.Dispose();
				AdministerMenu = null;
			}

			if (ViewMenu != null)
			{
				ViewMenu.Dispose();
				ViewMenu = null;
			}

			if (HelpMenu != null)
			{
				HelpMenu.Dispose();
				HelpMenu = null;
			}
		}

        #region Menu Setup
        /// <summary>
        /// Creates the demonstrate menu.
        /// </summary>
        /// <returns>A new <see cref="ToolStripMenuItem"/> object.</returns>
        private static ToolStripMenuItem CreateDemonstrateMenu()
        {
            // The label comes from the string table under PopupDemonstrate, so the text depends on
            // the loaded table and not on this code.
            var demonstrateMenu = new ToolStripMenuItem
            {
                Text = Console.Singleton.GetString(StringTableKey.PopupDemonstrate)
            };

            // Each AddMenuItemFromType call passes the drop-down collection and a task type, and
            // the calls run in the order written here. The two screen-sharing variants form the
            // first group.
            MenuManager.AddMenuItemFromType(demonstrateMenu.DropDownItems, typeof(ShowTeacherScreenFullScreenTask));
            MenuManager.AddMenuItemFromType(demonstrateMenu.DropDownItems, typeof(ShowTeachersScreenWindowedTask));
            // Adds an entry whose text is the MenuSeparator table string. A WinForms drop-down
            // turns text of "-" into a separator, so how this entry looks depends on that table
            // value.
            demonstrateMenu.DropDownItems.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));

            MenuManager.AddMenuItemFromType(demonstrateMenu.DropDownItems, typeof(StopShowingTeacherScreenTask));
            demonstrateMenu.DropDownItems.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));

            MenuManager.AddMenuItemFromType(demonstrateMenu.DropDownItems, typeof(DrawOnScreenTask));
            demonstrateMenu.DropDownItems.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));

            MenuManager.AddMenuItemFromType(demonstrateMenu.DropDownItems, typeof(ShowStudentScreenToStudentsTask));
            demonstrateMenu.DropDownItems.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));

            MenuManager.AddMenuItemFromType(demonstrateMenu.DropDownItems, typeof(StopShowingStudentTask));
            demonstrateMenu.DropDownItems.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));

            // No separator is added after the video task, so video, chat and run-program are
            // passed one after another as one group.
            MenuManager.AddMenuItemFromType(demonstrateMenu.DropDownItems, typeof(ShowVideoFileTask));

            MenuManager.AddMenuItemFromType(demonstrateMenu.DropDownItems, typeof(ChatTask));
            // The same task type is passed again in CreateAdministerMenu, so both the demonstrate
            // and administer drop-downs get an entry for it.
            MenuManager.AddMenuItemFromType(demonstrateMenu.DropDownItems, typeof(RunProgramOnStudentMachine2Task));
            demonstrateMenu.DropDownItems.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));

            MenuManager.AddMenuItemFromType(demonstrateMenu.DropDownItems, typeof(CoBrowseTask));
            demonstrateMenu.DropDownItems.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));

            // The test and vote tasks are passed with no separators between them. A separator
            // comes only before the final question-clearing entry.
            MenuManager.AddMenuItemFromType(demonstrateMenu.DropDownItems, typeof(TakeTestTask));
            MenuManager.AddMenuItemFromType(demonstrateMenu.DropDownItems, typeof(CreateTestTask));
            MenuManager.AddMenuItemFromType(demonstrateMenu.DropDownItems, typeof(VoteTask));

            demonstrateMenu.DropDownItems.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));
            MenuManager.AddMenuItemFromType(demonstrateMenu.DropDownItems, typeof(ClearStudentQuestionTask));

			// The caller stores this item in DemonstrateMenu and registers it. Nothing here
			// attaches it to a menu strip directly.
			return demonstrateMenu;
        }

        /// <summary>
        /// Creates the monitor menu.
        /// </summary>
        /// <returns>A new <see cref="ToolStripMenuItem"/> object.</returns>
        private static ToolStripMenuItem CreateMonitorMenu()
        {
            // Label comes from the PopupMonitor string; the groups below follow the same
            // add-then-separator pattern as the demonstrate menu.
            var monitorMenu = new ToolStripMenuItem
            {
                Text = Console.Singleton.GetString(StringTableKey.PopupMonitor)
            };

            // Screen viewing and remote assistance share the first group. The Ctrl+Alt+Del and
            // stop-viewing tasks each get their own group after it.
            MenuManager.AddMenuItemFromType(monitorMenu.DropDownItems, typeof(ViewStudentScreenTask));
            MenuManager.AddMenuItemFromType(monitorMenu.DropDownItems, typeof(RemoteAssistanceTask));
            monitorMenu.DropDownItems.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));

            MenuManager.AddMenuItemFromType(monitorMenu.DropDownItems, typeof(SendCtrlAltDelTask));
            monitorMenu.DropDownItems.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));

            MenuManager.AddMenuItemFromType(monitorMenu.DropDownItems, typeof(StopViewingStudentScreenTask));
            monitorMenu.DropDownItems.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));

            MenuManager.AddMenuItemFromType(monitorMenu.DropDownItems, typeof(CaptureStudentScreenTask));
            monitorMenu.DropDownItems.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));

            // Internet history, keystroke history and running programs are passed one after
            // another with no separator, so they form one group.
            MenuManager.AddMenuItemFromType(monitorMenu.DropDownItems, typeof(StudentInternetHistoryTask));
            MenuManager.AddMenuItemFromType(monitorMenu.DropDownItems, typeof(StudentKeystrokeHistoryTask));

            MenuManager.AddMenuItemFromType(monitorMenu.DropDownItems, typeof(ShowStudentsRunningProgramsTask));

            monitorMenu.DropDownItems.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));
            MenuManager.AddMenuItemFromType(monitorMenu.DropDownItems, typeof(SendStudentAMessageTask));
            monitorMenu.DropDownItems.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));

            // The random-student task closes the menu with no trailing separator, so the drop-down
            // does not end on a separator entry.
            MenuManager.AddMenuItemFromType(monitorMenu.DropDownItems, typeof(ChooseRandomStudentTask));

            return monitorMenu;
        }

        /// <summary>
        /// Creates the restrict menu.
        /// </summary>
        /// <returns>A new <see cref="ToolStripMenuItem"/> object.</returns>
        private static ToolStripMenuItem CreateRestrictMenu()
        {
            // Label comes from the PopupRestrict string.
            var restrictMenu = new ToolStripMenuItem
            {
                Text = Console.Singleton.GetString(StringTableKey.PopupRestrict)
            };

            // Most restriction groups pair an apply task with its undo task. Blank and unblank
            // screen come first in the drop-down.
            MenuManager.AddMenuItemFromType(restrictMenu.DropDownItems, typeof(BlankScreenTask));
            MenuManager.AddMenuItemFromType(restrictMenu.DropDownItems, typeof(UnblankScreenTask));
            restrictMenu.DropDownItems.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));

            // Internet and application limiting each take three entries: apply, remove, then
            // configure.
            MenuManager.AddMenuItemFromType(restrictMenu.DropDownItems, typeof(BlockInternetTask));
            MenuManager.AddMenuItemFromType(restrictMenu.DropDownItems, typeof(UnblockInternetTask));
            MenuManager.AddMenuItemFromType(restrictMenu.DropDownItems, typeof(ConfigureInternetBlockingTask));
            restrictMenu.DropDownItems.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));

            MenuManager.AddMenuItemFromType(restrictMenu.DropDownItems, typeof(LimitApplicationsTask));
            MenuManager.AddMenuItemFromType(restrictMenu.DropDownItems, typeof(RemoveApplicationLimitingTask));
            MenuManager.AddMenuItemFromType(restrictMenu.DropDownItems, typeof(ConfigureApplicationLimitingTask));
            restrictMenu.DropDownItems.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));

            // Clear desktop has no undo counterpart and sits alone between two separators.
            MenuManager.AddMenuItemFromType(restrictMenu.DropDownItems, typeof(ClearDesktopTask));
            restrictMenu.DropDownItems.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));

            MenuManager.AddMenuItemFromType(restrictMenu.DropDownItems, typeof(LimitPrintingTask));
            MenuManager.AddMenuItemFromType(restrictMenu.DropDownItems, typeof(RemovePrintLimitingTask));
            restrictMenu.DropDownItems.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));

            MenuManager.AddMenuItemFromType(restrictMenu.DropDownItems, typeof(LimitUsbTask));
            MenuManager.AddMenuItemFromType(restrictMenu.DropDownItems, typeof(RemoveUsbLimitingTask));
            restrictMenu.DropDownItems.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));

            // The mute pair ends the menu with no separator after it, matching the other Create
            // methods.
            MenuManager.AddMenuItemFromType(restrictMenu.DropDownItems, typeof(MuteSpeakersTask));
            MenuManager.AddMenuItemFromType(restrictMenu.DropDownItems, typeof(UnmuteSpeakersTask));
			return restrictMenu;
        }

        /// <summary>
        /// Creates the administrate menu.
        /// </summary>
        /// <returns>A new <see cref="ToolStripMenuItem"/> object.</returns>
        private static ToolStripMenuItem CreateAdministerMenu()
        {
            // Label comes from the PopupAdminister string.
            var administerMenu = new ToolStripMenuItem
            {
                Text = Console.Singleton.GetString(StringTableKey.PopupAdminister)
            };

            // A nested submenu for class-list tasks. It is filled completely before being added to
            // the administer drop-down, so it becomes that drop-down's first entry.
            var classListMenu = new ToolStripMenuItem
            {
                Text = Console.Singleton.GetString(StringTableKey.Menu_ClassList),
            };

            // Create, load and dismiss class tasks form the first group of the submenu. The
            // directory-based load and the save/compare pair follow in separate groups.
            MenuManager.AddMenuItemFromType(classListMenu.DropDownItems, typeof(CreateClassListTask));
            MenuManager.AddMenuItemFromType(classListMenu.DropDownItems, typeof(LoadClassListTask));
            MenuManager.AddMenuItemFromType(classListMenu.DropDownItems, typeof(DismissCurrentClassTask));
            classListMenu.DropDownItems.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));

            MenuManager.AddMenuItemFromType(classListMenu.DropDownItems, typeof(LoadADClassListTask));
            classListMenu.DropDownItems.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));

            MenuManager.AddMenuItemFromType(classListMenu.DropDownItems, typeof(SaveCurrentClassListTask));
            MenuManager.AddMenuItemFromType(classListMenu.DropDownItems, typeof(CompareClassListTask));

            // The submenu is added as an item in its own right and is not passed through
            // AddMenuItemFromType. Its label therefore comes straight from the Menu_ClassList
            // string.
            administerMenu.DropDownItems.Add(classListMenu);
            administerMenu.DropDownItems.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));

            // This task type was also passed in CreateDemonstrateMenu, so it appears in both
            // menus.
            MenuManager.AddMenuItemFromType(administerMenu.DropDownItems, typeof(RunProgramOnStudentMachine2Task));
            administerMenu.DropDownItems.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));

            // Power off, log off, restart and group log-on are grouped together. Power on is kept
            // in its own group after them.
            MenuManager.AddMenuItemFromType(administerMenu.DropDownItems, typeof(PowerOffStudentTask));
            MenuManager.AddMenuItemFromType(administerMenu.DropDownItems, typeof(LogOffStudentTask));
            MenuManager.AddMenuItemFromType(administerMenu.DropDownItems, typeof(RestartStudentTask));
            MenuManager.AddMenuItemFromType(administerMenu.DropDownItems, typeof(GroupLogOnTask));
            administerMenu.DropDownItems.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));

            MenuManager.AddMenuItemFromType(administerMenu.DropDownItems, typeof(PowerOnStudentTask));
            administerMenu.DropDownItems.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));

            MenuManager.AddMenuItemFromType(administerMenu.DropDownItems, typeof(SendFilesToStudentTask));
            MenuManager.AddMenuItemFromType(administerMenu.DropDownItems, typeof(CollectFilesFromStudentTask));
            administerMenu.DropDownItems.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));

            MenuManager.AddMenuItemFromType(administerMenu.DropDownItems, typeof(ChangeStudentMachineNameTask));
            administerMenu.DropDownItems.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));

            MenuManager.AddMenuItemFromType(administerMenu.DropDownItems, typeof(ChangeStudentChannelTask));
            administerMenu.DropDownItems.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));

            MenuManager.AddMenuItemFromType(administerMenu.DropDownItems, typeof(RemoveStudentsFromClassTask));
            MenuManager.AddMenuItemFromType(administerMenu.DropDownItems, typeof(AddSelectedStudentBackIntoClassTask));
            administerMenu.DropDownItems.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));

            MenuManager.AddMenuItemFromType(administerMenu.DropDownItems, typeof(ManageTeachersAssistantTask));
            administerMenu.DropDownItems.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));

            MenuManager.AddMenuItemFromType(administerMenu.DropDownItems, typeof(UpdateIxlaZaOnSelectedStudentTask));
            administerMenu.DropDownItems.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));

            // The options task is the last entry, after a separator, and nothing follows it.
            MenuManager.AddMenuItemFromType(administerMenu.DropDownItems, typeof(OptionsTask));

            return administerMenu;
        }

        /// <summary>
        /// Creates the view Menu.
        /// </summary>
        /// <returns>A new <see cref="ToolStripMenuItem"/> object.</returns>
        private static ToolStripMenuItem CreateViewMenu()
        {
            // Label comes from the PopupView string.
            var viewMenu = new ToolStripMenuItem
                           {
                               Text = Console.Singleton.GetString(StringTableKey.PopupView)
                           };

            // Thumbnail-size submenu, labelled from the PopupThumbnails string. It is filled with
            // four size tasks and then nested as the view menu's first entry.
            var switchViewMenu = new ToolStripMenuItem
            {
                Text = Console.Singleton.GetString(StringTableKey.PopupThumbnails)
            };

            // The fully qualified names bind these types to the Teacher.ConsoleTask namespace. The
            // sizes are passed from small up to extra large.
            MenuManager.AddMenuItemFromType(switchViewMenu.DropDownItems, typeof(IxlaZa.Wms.Teacher.ConsoleTask.ChangeToSmallThumbnailsViewTask));
            MenuManager.AddMenuItemFromType(switchViewMenu.DropDownItems, typeof(IxlaZa.Wms.Teacher.ConsoleTask.ChangeToMediumThumbnailsViewTask));
            MenuManager.AddMenuItemFromType(switchViewMenu.DropDownItems, typeof(IxlaZa.Wms.Teacher.ConsoleTask.ChangeToLargeThumbnailsViewTask));
            MenuManager.AddMenuItemFromType(switchViewMenu.DropDownItems, typeof(IxlaZa.Wms.Teacher.ConsoleTask.ChangeToExtraLargeThumbnailsViewTask));
            // No separator is added after the submenu, so the details-view entry sits directly
            // below it in the same group.
            viewMenu.DropDownItems.Add(switchViewMenu);

            MenuManager.AddMenuItemFromType(viewMenu.DropDownItems, typeof(IxlaZa.Wms.Teacher.ConsoleTask.ChangeToDetailsViewTask));
            viewMenu.DropDownItems.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));

            MenuManager.AddMenuItemFromType(viewMenu.DropDownItems, typeof(IxlaZa.Wms.Teacher.ConsoleTask.ChangeToScreenFeedViewTask));
            viewMenu.DropDownItems.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));

            MenuManager.AddMenuItemFromType(viewMenu.DropDownItems, typeof(IxlaZa.Wms.Teacher.ConsoleTask.ViewStatusWindowTask));
            MenuManager.AddMenuItemFromType(viewMenu.DropDownItems, typeof(IxlaZa.Wms.Teacher.ConsoleTask.ShowEnrollmentMessages2Task));
            viewMenu.DropDownItems.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));

            // The profile load and save tasks are written without a namespace. They resolve
            // through the using directives at the top of the file, unlike the qualified
            // ConsoleTask types around them.
            MenuManager.AddMenuItemFromType(viewMenu.DropDownItems, typeof(ProfileLoadTask));
            MenuManager.AddMenuItemFromType(viewMenu.DropDownItems, typeof(ProfileSaveTask));
            viewMenu.DropDownItems.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));

            // Select-all and refresh end the menu with no trailing separator.
            MenuManager.AddMenuItemFromType(viewMenu.DropDownItems, typeof(IxlaZa.Wms.Teacher.ConsoleTask.SelectAllStudentsTask));
            MenuManager.AddMenuItemFromType(viewMenu.DropDownItems, typeof(IxlaZa.Wms.Teacher.ConsoleTask.RefreshViewTask));

            return viewMenu;
        }

        /// <summary>
        /// Creates the help menu.
        /// </summary>
        /// <returns>A new <see cref="ToolStripMenuItem"/> object.</returns>
        private static ToolStripMenuItem CreateHelpMenu()
        {
            // Label comes from the PopupHelp string.
            var helpMenu = new ToolStripMenuItem
                           {
                               Text = Console.Singleton.GetString(StringTableKey.PopupHelp)
                           };

            // Only present assistance menu if we are IxlaZa product
            if (Console.ProductName.StartsWith("IxlaZa"))
            {
                // The question items, together with their separator, are added only when
                // ProductName starts with "IxlaZa". The check is case-sensitive.
                MenuManager.AddMenuItemFromType(helpMenu.DropDownItems, typeof(AskQuestionTask));
                // Both question tasks sit inside the product-name check, so they are added or left
                // out as a pair, together with their separator.
                MenuManager.AddMenuItemFromType(helpMenu.DropDownItems, typeof(CancelQuestionTask));
                helpMenu.DropDownItems.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));
            }

            // The PopupIxlaZaOnTheWeb string is used as a format string with ProductName as
            // argument {0}. Any {0} in the table text becomes the product name in this submenu's
            // label.
            var supportMenu = new ToolStripMenuItem
                           {
                               Text = string.Format(Console.Singleton.GetString(StringTableKey.PopupIxlaZaOnTheWeb), Console.ProductName)
                           };

            MenuManager.AddMenuItemFromType(supportMenu.DropDownItems, typeof(HelpIxlaZaProductsTask));
            supportMenu.DropDownItems.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));

            // Contains is an ordinal, case-sensitive check. For a product name such as "IxlaZa
            // Insight", the question items above are still added because the name starts with
            // "IxlaZa", but the tutorials entry is left out.
            if (!Console.ProductName.Contains("Insight"))
            {
                MenuManager.AddMenuItemFromType(supportMenu.DropDownItems, typeof(HelpTutorialsTask));
            }

            // These two entries are added whatever the product name is, so the support submenu
            // always has the products, user's guide, online support and update entries.
            MenuManager.AddMenuItemFromType(supportMenu.DropDownItems, typeof(HelpUsersGuideTask));
            MenuManager.AddMenuItemFromType(supportMenu.DropDownItems, typeof(HelpOnlineSupportTask));
            supportMenu.DropDownItems.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));

            MenuManager.AddMenuItemFromType(supportMenu.DropDownItems, typeof(CheckForUpdatesTask));
            // The support submenu is added only after it is fully built. It follows the question
            // group when that group exists; otherwise it is the help menu's first entry.
            helpMenu.DropDownItems.Add(supportMenu);

            // This separator is always added. When the tell-a-friend block is skipped, only this
            // one separator sits between the support submenu and the About entry.
            helpMenu.DropDownItems.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));
            // The tell-a-friend entry and its own separator are added only when the looked-up text
            // differs from the literal "<Missing>". This ties the entry to whether the loaded
            // string table supplies that string.
            if (Console.Singleton.GetString(StringTableKey.MenuHelpTellAFriend) != "<Missing>")
            {
                MenuManager.AddMenuItemFromType(helpMenu.DropDownItems, typeof(HelpTellAFriendTask));
                helpMenu.DropDownItems.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));
            }

            // The About entry is always the last item of the help menu, whichever conditional
            // entries were added above it.
            MenuManager.AddMenuItemFromType(helpMenu.DropDownItems, typeof(AboutBoxTask));
			return helpMenu;
        }
        #endregion
    }
}
