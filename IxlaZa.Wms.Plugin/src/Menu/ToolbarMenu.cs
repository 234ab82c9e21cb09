/*
 * Loads the plugin's toolbar icons and builds the drop-down menus shown under toolbar buttons,
 * keeping all of them in static properties. Initialize first reads 25 icons from resources
 * embedded in this assembly through LoadImage. It then calls each Create method in turn and hands
 * every resulting ContextMenuStrip to MenuManager.Singleton right away. Each Create method fills a
 * new strip with one entry per task type through MenuManager.AddMenuItemFromType, and most also
 * add string-table text entries between groups. Uninitialize disposes the menus and clears them,
 * and Initialize cannot run twice without Uninitialize in between.
 */
using IxlaZa.Wms.Plugin.PluginTask;
using IxlaZa.Wms.Teacher;
using IxlaZa.Wms.Teacher.ConsoleTask;
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Console = IxlaZa.Wms.Teacher.Console;

namespace IxlaZa.Wms.Plugin.Menu
{
    /// <summary>
    /// Holds the toolbar icons and the drop-down menus shown under toolbar buttons. Everything is
    /// static, so there is one set per plugin instance, built by Initialize and released by
    /// Uninitialize.
    /// </summary>
    internal class ToolbarMenu
    {
        /// <summary>
        /// Icon properties have public setters, so code outside this class can replace them.
        /// Initialize overwrites every one of them on each call, including a call that then throws.
        /// They are null until the first Initialize, and Uninitialize does not clear them.
        /// </summary>
        public static Bitmap ShowTeacherScreen
        {
            get;
            set;
        }
        public static Bitmap ShowStudentScreenToStudents
        {
            get;
            set;
        }
        public static Bitmap Vote
        {
            get;
            set;
        }
        public static Bitmap Testing
        {
            get;
            set;
        }
        public static Bitmap RunProgramOnStudentMachine
        {
            get;
            set;
        }
        public static Bitmap Control
        {
            get;
            set;
        }
        public static Bitmap View
        {
            get;
            set;
        }
        public static Bitmap CaptureStudentScreen
        {
            get;
            set;
        }
        public static Bitmap SendStudentAMessage
        {
            get;
            set;
        }
        public static Bitmap BlankScreen
        {
            get;
            set;
        }
        public static Bitmap BlockInternet
        {
            get;
            set;
        }
        public static Bitmap LimitApplications
        {
            get;
            set;
        }
        public static Bitmap ClearDesktop
        {
            get;
            set;
        }
        public static Bitmap LimitPrinting
        {
            get;
            set;
        }
        public static Bitmap Mute
        {
            get;
            set;
        }
        public static Bitmap ClassList
        {
            get;
            set;
        }
        public static Bitmap SendFilesToStudent
        {
            get;
            set;
        }
        public static Bitmap PowerOff
        {
            get;
            set;
        }
        public static Bitmap CoBrowse
        {
            get;
            set;
        }
        public static Bitmap RandomStudent
        {
            get;
            set;
        }
        public static Bitmap Refresh
        {
            get;
            set;
        }
        public static Bitmap SaveClassList
        {
            get;
            set;
        }
        public static Bitmap Options
        {
            get;
            set;
        }
        public static Bitmap LimitUsb
        {
            get;
            set;
        }
        public static Bitmap FileXfer
        {
            get;
            set;
        }
        /// <summary>
        /// Menu properties can only be assigned inside this class: Initialize sets them and
        /// Uninitialize resets them to null. A caller reading one before Initialize or after
        /// Uninitialize gets null.
        /// </summary>
        public static ContextMenuStrip ShowMenu
        {
            get;
            private set;
        }
        public static ContextMenuStrip PowerOffMenu
        {
            get;
            private set;
        }
        public static ContextMenuStrip SendStudentAMessageMenu
        {
            get;
            private set;
        }
        public static ContextMenuStrip LimitWebMenu
        {
            get;
            private set;
        }
        public static ContextMenuStrip LimitAppsMenu
        {
            get;
            private set;
        }
        public static ContextMenuStrip TestingMenu
        {
            get;
            private set;
        }
        public static ContextMenuStrip BlankScreenMenu
        {
            get;
            private set;
        }
        public static ContextMenuStrip AssistMenu
        {
            get;
            private set;
        }
        public static ContextMenuStrip FileXferMenu
        {
            get;
            private set;
        }
        public static ContextMenuStrip ViewMenu
        {
            get;
            private set;
        }
        public static ContextMenuStrip ControlMenu
        {
            get;
            private set;
        }
        public static ContextMenuStrip ClassListMenu
        {
            get;
            private set;
        }
        /// <summary>
        /// Call sequences traced: Initialize then Initialize throws at the ShowMenu check.
        /// Initialize, Uninitialize, Initialize succeeds, because Uninitialize set ShowMenu back to
        /// null. Only ShowMenu is checked, so the other menu properties play no part in the guard.
        /// </summary>
        public static void Initialize()
        {
            // Icons load before the double-call guard below, so a second Initialize call replaces
            // every icon before it throws.
            ToolbarMenu.ShowTeacherScreen = ToolbarMenu.LoadImage("IxlaZa.Wms.Plugin.Resources.toolbar_broadcast.ico");
            // If a resource name is missing, LoadImage throws and Initialize stops there. On a
            // first call, the icons after that point stay null and no menu is built or registered.
            ToolbarMenu.ShowStudentScreenToStudents = ToolbarMenu.LoadImage("IxlaZa.Wms.Plugin.Resources.toolbar_broadcaststudent.ico");
            ToolbarMenu.Vote = ToolbarMenu.LoadImage("IxlaZa.Wms.Plugin.Resources.toolbar_vote.ico");
            ToolbarMenu.Testing = ToolbarMenu.LoadImage("IxlaZa.Wms.Plugin.Resources.toolbar_test_new.ico");
            ToolbarMenu.RunProgramOnStudentMachine = ToolbarMenu.LoadImage("IxlaZa.Wms.Plugin.Resources.toolbar_run.ico");
            ToolbarMenu.Control = ToolbarMenu.LoadImage("IxlaZa.Wms.Plugin.Resources.toolbar_rc.ico");
            ToolbarMenu.View = ToolbarMenu.LoadImage("IxlaZa.Wms.Plugin.Resources.toolbar_thumbnails.ico");
            ToolbarMenu.CaptureStudentScreen = ToolbarMenu.LoadImage("IxlaZa.Wms.Plugin.Resources.toolbar_snapshot.ico");
            ToolbarMenu.SendStudentAMessage = ToolbarMenu.LoadImage("IxlaZa.Wms.Plugin.Resources.toolbar_chat.ico");
            ToolbarMenu.BlankScreen = ToolbarMenu.LoadImage("IxlaZa.Wms.Plugin.Resources.toolbar_blank_locked.ico");
            ToolbarMenu.BlockInternet = ToolbarMenu.LoadImage("IxlaZa.Wms.Plugin.Resources.toolbar_limitweb.ico");
            ToolbarMenu.LimitApplications = ToolbarMenu.LoadImage("IxlaZa.Wms.Plugin.Resources.toolbar_limitapps.ico");
            ToolbarMenu.ClearDesktop = ToolbarMenu.LoadImage("IxlaZa.Wms.Plugin.Resources.toolbar_cleardesktop.ico");
            ToolbarMenu.LimitPrinting = ToolbarMenu.LoadImage("IxlaZa.Wms.Plugin.Resources.toolbar_limitprinting.ico");
            ToolbarMenu.Mute = ToolbarMenu.LoadImage("IxlaZa.Wms.Plugin.Resources.toolbar_speaker_mute.ico");
            ToolbarMenu.ClassList = ToolbarMenu.LoadImage("IxlaZa.Wms.Plugin.Resources.toolbar_classlist.ico");
            ToolbarMenu.SendFilesToStudent = ToolbarMenu.LoadImage("IxlaZa.Wms.Plugin.Resources.toolbar_files.ico");
            ToolbarMenu.PowerOff = ToolbarMenu.LoadImage("IxlaZa.Wms.Plugin.Resources.toolbar_shutdown.ico");
            ToolbarMenu.CoBrowse = ToolbarMenu.LoadImage("IxlaZa.Wms.Plugin.Resources.toolbar_cobrowse.ico");
            ToolbarMenu.RandomStudent = ToolbarMenu.LoadImage("IxlaZa.Wms.Plugin.Resources.toolbar_random_student.ico");
            ToolbarMenu.Refresh = ToolbarMenu.LoadImage("IxlaZa.Wms.Plugin.Resources.toolbar_refresh.ico");
            ToolbarMenu.SaveClassList = ToolbarMenu.LoadImage("IxlaZa.Wms.Plugin.Resources.toolbar_saveclasslist.ico");
            ToolbarMenu.Options = ToolbarMenu.LoadImage("IxlaZa.Wms.Plugin.Resources.toolbar_options.ico");
            ToolbarMenu.LimitUsb = ToolbarMenu.LoadImage("IxlaZa.Wms.Plugin.Resources.toolbar_limitusb.ico");
            // Uses the same icon resource as SendFilesToStudent but loads it again, so the two
            // properties hold separate Bitmap objects.
            ToolbarMenu.FileXfer = ToolbarMenu.LoadImage("IxlaZa.Wms.Plugin.Resources.toolbar_files.ico");
            // ShowMenu acts as the marker that the menus already exist. Uninitialize sets it back
            // to null, which lets Initialize run again after a teardown.
            if (ToolbarMenu.ShowMenu != null)
            {
                // When this throws, the menus built by the earlier call keep their objects and
                // their registrations with MenuManager; only the icons have been replaced.
                throw new InvalidOperationException("Initalize called more than once for ListViewContextMenu");
            }
            // Each menu is registered with MenuManager right after it is built. The order here
            // sets the order in which MenuManager receives them.
            ToolbarMenu.ShowMenu = ToolbarMenu.CreateShowMenu();
            // Each strip is stored and registered before the next one is built. If a later Create
            // method throws, the earlier menus are already set and registered while the later
            // properties stay null. Uninitialize's null checks cope with that partial state.
            // Because ShowMenu is already set, a retry of Initialize throws until Uninitialize
            // runs.
            MenuManager.Singleton.AddContextMenuStrip(ToolbarMenu.ShowMenu);
            ToolbarMenu.PowerOffMenu = ToolbarMenu.CreatePowerOffMenu();
            MenuManager.Singleton.AddContextMenuStrip(ToolbarMenu.PowerOffMenu);
            ToolbarMenu.SendStudentAMessageMenu = ToolbarMenu.CreateSendStudentAMessageMenu();
            MenuManager.Singleton.AddContextMenuStrip(ToolbarMenu.SendStudentAMessageMenu);
            ToolbarMenu.LimitWebMenu = ToolbarMenu.CreateLimitWebMenu();
            MenuManager.Singleton.AddContextMenuStrip(ToolbarMenu.LimitWebMenu);
            ToolbarMenu.LimitAppsMenu = ToolbarMenu.CreateLimitAppsMenu();
            MenuManager.Singleton.AddContextMenuStrip(ToolbarMenu.LimitAppsMenu);
            ToolbarMenu.TestingMenu = ToolbarMenu.CreateTestingMenu();
            MenuManager.Singleton.AddContextMenuStrip(ToolbarMenu.TestingMenu);
            // FileXferMenu is built and registered before BlankScreenMenu and AssistMenu, so
            // MenuManager receives the strips in this order rather than the order in which the
            // properties are declared.
            ToolbarMenu.FileXferMenu = ToolbarMenu.CreateFileXferMenu();
            MenuManager.Singleton.AddContextMenuStrip(ToolbarMenu.FileXferMenu);
            ToolbarMenu.BlankScreenMenu = ToolbarMenu.CreateBlankScreenMenu();
            MenuManager.Singleton.AddContextMenuStrip(ToolbarMenu.BlankScreenMenu);
            ToolbarMenu.AssistMenu = ToolbarMenu.CreateAssistMenu();
            MenuManager.Singleton.AddContextMenuStrip(ToolbarMenu.AssistMenu);
            ToolbarMenu.ViewMenu = ToolbarMenu.CreateViewMenu();
            MenuManager.Singleton.AddContextMenuStrip(ToolbarMenu.ViewMenu);
            ToolbarMenu.ControlMenu = ToolbarMenu.CreateControlMenu();
            MenuManager.Singleton.AddContextMenuStrip(ToolbarMenu.ControlMenu);
            ToolbarMenu.ClassListMenu = ToolbarMenu.CreateClassListMenu();
            MenuManager.Singleton.AddContextMenuStrip(ToolbarMenu.ClassListMenu);
        }
        /// <summary>
        /// Disposes the drop-down menus and clears their properties. It can be called when
        /// Initialize never ran, because every menu is null-checked first. The icon Bitmaps are
        /// left as they are.
        /// </summary>
        public static void Uninitialize()
        {
            // Disposal runs in the same order as creation in Initialize. Each check skips a menu
            // that was never built, for example after Initialize stopped early.
            if (ToolbarMenu.ShowMenu != null)
            {
                // The property still refers to the disposed strip until the null assignments
                // further down.
                ToolbarMenu.ShowMenu.Dispose();
            }
            if (ToolbarMenu.PowerOffMenu != null)
            {
                ToolbarMenu.PowerOffMenu.Dispose();
            }
            if (ToolbarMenu.SendStudentAMessageMenu != null)
            {
                ToolbarMenu.SendStudentAMessageMenu.Dispose();
            }
            if (ToolbarMenu.LimitWebMenu != null)
            {
                ToolbarMenu.LimitWebMenu.Dispose();
            }
            if (ToolbarMenu.LimitAppsMenu != null)
            {
                ToolbarMenu.LimitAppsMenu.Dispose();
            }
            if (ToolbarMenu.TestingMenu != null)
            {
                ToolbarMenu.TestingMenu.Dispose();
            }
            if (ToolbarMenu.FileXferMenu != null)
            {
                ToolbarMenu.FileXferMenu.Dispose();
            }
            if (ToolbarMenu.BlankScreenMenu != null)
            {
                ToolbarMenu.BlankScreenMenu.Dispose();
            }
            if (ToolbarMenu.AssistMenu != null)
            {
                ToolbarMenu.AssistMenu.Dispose();
            }
            if (ToolbarMenu.ViewMenu != null)
            {
                ToolbarMenu.ViewMenu.Dispose();
            }
            if (ToolbarMenu.ControlMenu != null)
            {
                ToolbarMenu.ControlMenu.Dispose();
            }
            if (ToolbarMenu.ClassListMenu != null)
            {
                ToolbarMenu.ClassListMenu.Dispose();
            }
            // Clearing the properties after disposal resets the guard in Initialize and keeps
            // disposed strips from being handed out.
            ToolbarMenu.ShowMenu = null;
            ToolbarMenu.PowerOffMenu = null;
            ToolbarMenu.SendStudentAMessageMenu = null;
            ToolbarMenu.LimitWebMenu = null;
            ToolbarMenu.LimitAppsMenu = null;
            ToolbarMenu.TestingMenu = null;
            ToolbarMenu.FileXferMenu = null;
            ToolbarMenu.BlankScreenMenu = null;
            ToolbarMenu.AssistMenu = null;
            ToolbarMenu.ViewMenu = null;
            ToolbarMenu.ControlMenu = null;
            ToolbarMenu.ClassListMenu = null;
        }
        /// <summary>
        /// Reads an embedded resource from this assembly. The name must be the full manifest name,
        /// namespace path plus file name. If the name is unknown, the stream is null and the Bitmap
        /// constructor throws.
        /// </summary>
        protected static Bitmap LoadImage(string name)
        {
            // Resources are looked up in the assembly that defines ToolbarMenu, not in the calling
            // or entry assembly, so the icons must be embedded in the same assembly as this class.
            Assembly assembly = Assembly.GetAssembly(typeof(ToolbarMenu));
            // The lookup is case-sensitive and uses the exact manifest name, for example
            // IxlaZa.Wms.Plugin.Resources.toolbar_vote.ico. A name with different casing gives no
            // stream.
            System.IO.Stream manifestResourceStream = assembly.GetManifestResourceStream(name);
            // Declared outside the using block so the copy outlives the disposal of the Bitmap
            // read from the stream.
            Bitmap result;
            // GDI+ needs a Bitmap's stream open for the Bitmap's lifetime, so a copy is kept and
            // the stream is released with the Bitmap it was read into.
            using (Bitmap loaded = new Bitmap(manifestResourceStream))
            {
                // The Bitmap(Image) constructor draws the loaded image into a new Bitmap of the
                // same size that does not depend on the stream.
                result = new Bitmap(loaded);
            }
            // Runs only after the using block has disposed the stream-backed Bitmap, which keeps
            // the stream open for that Bitmap's whole lifetime.
            manifestResourceStream.Dispose();
            // The caller owns the returned Bitmap; Initialize stores it in an icon property.
            return result;
        }
        /// <summary>
        /// Separator entries are added as plain text taken from the string table, so the separator
        /// look depends on that string's value.
        /// </summary>
        protected static ContextMenuStrip CreatePowerOffMenu()
        {
            // Each call returns a new strip that the caller owns. Initialize keeps it in a
            // property, and Uninitialize disposes it.
            ContextMenuStrip contextMenuStrip = new ContextMenuStrip();
            // Entries appear in the order in which the AddMenuItemFromType and Items.Add calls
            // run, so reordering these lines reorders the menu.
            MenuManager.AddMenuItemFromType(contextMenuStrip.Items, typeof(PowerOffStudentTask));
            MenuManager.AddMenuItemFromType(contextMenuStrip.Items, typeof(LogOffStudentTask));
            MenuManager.AddMenuItemFromType(contextMenuStrip.Items, typeof(RestartStudentTask));
            MenuManager.AddMenuItemFromType(contextMenuStrip.Items, typeof(GroupLogOnTask));
            // Keeps PowerOn apart from the actions that end a session or shut down a machine.
            contextMenuStrip.Items.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));
            // PowerOn is the only entry after the separator.
            MenuManager.AddMenuItemFromType(contextMenuStrip.Items, typeof(PowerOnStudentTask));
            return contextMenuStrip;
        }
        /// <summary>
        /// Two entries, messaging then chat, in one group with no separator.
        /// </summary>
        protected static ContextMenuStrip CreateSendStudentAMessageMenu()
        {
            ContextMenuStrip contextMenuStrip = new ContextMenuStrip();
            MenuManager.AddMenuItemFromType(contextMenuStrip.Items, typeof(SendStudentAMessageTask));
            MenuManager.AddMenuItemFromType(contextMenuStrip.Items, typeof(ChatTask));
            return contextMenuStrip;
        }
        /// <summary>
        /// Layout: the three list-based blocking modes, a separator, the unblock action, a
        /// separator, then configuration.
        /// </summary>
        protected static ContextMenuStrip CreateLimitWebMenu()
        {
            ContextMenuStrip contextMenuStrip = new ContextMenuStrip();
            // These names are fully qualified to the Teacher.ConsoleTask types. The plugin's
            // PluginTask namespace is also imported and defines subclasses with the same names
            // that add a wait cursor. The qualification picks the base types.
            MenuManager.AddMenuItemFromType(contextMenuStrip.Items, typeof(IxlaZa.Wms.Teacher.ConsoleTask.ContextBlockAllTask));
            MenuManager.AddMenuItemFromType(contextMenuStrip.Items, typeof(IxlaZa.Wms.Teacher.ConsoleTask.ContextAllowListTask));
            MenuManager.AddMenuItemFromType(contextMenuStrip.Items, typeof(IxlaZa.Wms.Teacher.ConsoleTask.ContextBlockListTask));
            // WinForms turns an added text of exactly "-" into a ToolStripSeparator. Any other
            // text becomes an ordinary clickable item whose caption is that text.
            contextMenuStrip.Items.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));
            MenuManager.AddMenuItemFromType(contextMenuStrip.Items, typeof(UnblockInternetTask));
            contextMenuStrip.Items.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));
            // Configuration sits last, behind a second separator, apart from the actions that take
            // effect at once.
            MenuManager.AddMenuItemFromType(contextMenuStrip.Items, typeof(ConfigureInternetBlockingTask));
            return contextMenuStrip;
        }
        /// <summary>
        /// Follows the LimitWebMenu layout without a block-all entry: allow list, block list,
        /// separator, remove limiting, separator, then configuration.
        /// </summary>
        protected static ContextMenuStrip CreateLimitAppsMenu()
        {
            ContextMenuStrip contextMenuStrip = new ContextMenuStrip();
            // These are also fully qualified to the Teacher.ConsoleTask base types rather than the
            // PluginTask subclasses with the same names.
            MenuManager.AddMenuItemFromType(contextMenuStrip.Items, typeof(IxlaZa.Wms.Teacher.ConsoleTask.ContextAllowAppsListTask));
            MenuManager.AddMenuItemFromType(contextMenuStrip.Items, typeof(IxlaZa.Wms.Teacher.ConsoleTask.ContextBlockAppsListTask));
            contextMenuStrip.Items.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));
            MenuManager.AddMenuItemFromType(contextMenuStrip.Items, typeof(RemoveApplicationLimitingTask));
            contextMenuStrip.Items.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));
            MenuManager.AddMenuItemFromType(contextMenuStrip.Items, typeof(ConfigureApplicationLimitingTask));
            return contextMenuStrip;
        }
        /// <summary>
        /// Taking a test and creating one are split by a separator.
        /// </summary>
        protected static ContextMenuStrip CreateTestingMenu()
        {
            ContextMenuStrip contextMenuStrip = new ContextMenuStrip();
            MenuManager.AddMenuItemFromType(contextMenuStrip.Items, typeof(TakeTestTask));
            contextMenuStrip.Items.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));
            // Creating a test is the only entry after the separator.
            MenuManager.AddMenuItemFromType(contextMenuStrip.Items, typeof(CreateTestTask));
            return contextMenuStrip;
        }
        /// <summary>
        /// Two entries, send then collect, in one group with no separator.
        /// </summary>
        protected static ContextMenuStrip CreateFileXferMenu()
        {
            ContextMenuStrip contextMenuStrip = new ContextMenuStrip();
            MenuManager.AddMenuItemFromType(contextMenuStrip.Items, typeof(SendFilesToStudentTask));
            MenuManager.AddMenuItemFromType(contextMenuStrip.Items, typeof(CollectFilesFromStudentTask));
            return contextMenuStrip;
        }
        /// <summary>
        /// Four entries in one group with no separators; the order of these calls is the order
        /// shown in the menu.
        /// </summary>
        protected static ContextMenuStrip CreateBlankScreenMenu()
        {
            ContextMenuStrip contextMenuStrip = new ContextMenuStrip();
            MenuManager.AddMenuItemFromType(contextMenuStrip.Items, typeof(BlankScreenTask));
            MenuManager.AddMenuItemFromType(contextMenuStrip.Items, typeof(ClearBlankScreenMessagesTask));
            MenuManager.AddMenuItemFromType(contextMenuStrip.Items, typeof(UnblankScreenTask));
            MenuManager.AddMenuItemFromType(contextMenuStrip.Items, typeof(ConfigBlankScreenMessageTask));
            return contextMenuStrip;
        }
        /// <summary>
        /// Holds the same items in the same order as CreateControlMenu. Each call builds new item
        /// instances, so the two strips share no ToolStripItems.
        /// </summary>
        protected static ContextMenuStrip CreateAssistMenu()
        {
            ContextMenuStrip contextMenuStrip = new ContextMenuStrip();
            MenuManager.AddMenuItemFromType(contextMenuStrip.Items, typeof(ViewStudentScreenTask));
            MenuManager.AddMenuItemFromType(contextMenuStrip.Items, typeof(RemoteAssistanceTask));
            MenuManager.AddMenuItemFromType(contextMenuStrip.Items, typeof(EnableTeacherMicRCTask));
            MenuManager.AddMenuItemFromType(contextMenuStrip.Items, typeof(EnableStudentMicRCTask));
            contextMenuStrip.Items.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));
            MenuManager.AddMenuItemFromType(contextMenuStrip.Items, typeof(SendCtrlAltDelTask));
            contextMenuStrip.Items.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));
            MenuManager.AddMenuItemFromType(contextMenuStrip.Items, typeof(StopViewingStudentScreenTask));
            return contextMenuStrip;
        }
        /// <summary>
        /// Start actions come first, then the stop action, then drawing, each group split by a
        /// separator.
        /// </summary>
        protected static ContextMenuStrip CreateShowMenu()
        {
            ContextMenuStrip contextMenuStrip = new ContextMenuStrip();
            // The full-screen and windowed show entries come first, followed by the microphone
            // broadcast entry, all in one group.
            MenuManager.AddMenuItemFromType(contextMenuStrip.Items, typeof(ShowTeacherScreenFullScreenTask));
            MenuManager.AddMenuItemFromType(contextMenuStrip.Items, typeof(ShowTeachersScreenWindowedTask));
            MenuManager.AddMenuItemFromType(contextMenuStrip.Items, typeof(EnableTeacherMicBroadcastTask));
            contextMenuStrip.Items.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));
            MenuManager.AddMenuItemFromType(contextMenuStrip.Items, typeof(StopShowingTeacherScreenTask));
            contextMenuStrip.Items.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));
            MenuManager.AddMenuItemFromType(contextMenuStrip.Items, typeof(DrawOnScreenTask));
            return contextMenuStrip;
        }
        /// <summary>
        /// Same item list as CreateAssistMenu, built as a separate strip.
        /// </summary>
        protected static ContextMenuStrip CreateControlMenu()
        {
            ContextMenuStrip contextMenuStrip = new ContextMenuStrip();
            // The list is kept identical to CreateAssistMenu only by hand, so a change here must
            // also be made there if the two menus are to stay the same.
            MenuManager.AddMenuItemFromType(contextMenuStrip.Items, typeof(ViewStudentScreenTask));
            MenuManager.AddMenuItemFromType(contextMenuStrip.Items, typeof(RemoteAssistanceTask));
            MenuManager.AddMenuItemFromType(contextMenuStrip.Items, typeof(EnableTeacherMicRCTask));
            MenuManager.AddMenuItemFromType(contextMenuStrip.Items, typeof(EnableStudentMicRCTask));
            contextMenuStrip.Items.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));
            MenuManager.AddMenuItemFromType(contextMenuStrip.Items, typeof(SendCtrlAltDelTask));
            contextMenuStrip.Items.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));
            MenuManager.AddMenuItemFromType(contextMenuStrip.Items, typeof(StopViewingStudentScreenTask));
            return contextMenuStrip;
        }
        /// <summary>
        /// One entry per thumbnail size, plus the details view.
        /// </summary>
        protected static ContextMenuStrip CreateViewMenu()
        {
            // The view task types are named with their full Teacher.ConsoleTask namespace, so they
            // resolve there even though the PluginTask namespace is also imported.
            ContextMenuStrip contextMenuStrip = new ContextMenuStrip();
            MenuManager.AddMenuItemFromType(contextMenuStrip.Items, typeof(IxlaZa.Wms.Teacher.ConsoleTask.ChangeToSmallThumbnailsViewTask));
            MenuManager.AddMenuItemFromType(contextMenuStrip.Items, typeof(IxlaZa.Wms.Teacher.ConsoleTask.ChangeToMediumThumbnailsViewTask));
            MenuManager.AddMenuItemFromType(contextMenuStrip.Items, typeof(IxlaZa.Wms.Teacher.ConsoleTask.ChangeToLargeThumbnailsViewTask));
            MenuManager.AddMenuItemFromType(contextMenuStrip.Items, typeof(IxlaZa.Wms.Teacher.ConsoleTask.ChangeToExtraLargeThumbnailsViewTask));
            // The details view comes last, after the four thumbnail sizes listed from smallest to
            // extra large.
            MenuManager.AddMenuItemFromType(contextMenuStrip.Items, typeof(IxlaZa.Wms.Teacher.ConsoleTask.ChangeToDetailsViewTask));
            return contextMenuStrip;
        }
        /// <summary>
        /// Local class-list actions come first, then the directory-based load, then save and
        /// compare.
        /// </summary>
        protected static ContextMenuStrip CreateClassListMenu()
        {
            ContextMenuStrip contextMenuStrip = new ContextMenuStrip();
            MenuManager.AddMenuItemFromType(contextMenuStrip.Items, typeof(CreateClassListTask));
            MenuManager.AddMenuItemFromType(contextMenuStrip.Items, typeof(LoadClassListTask));
            MenuManager.AddMenuItemFromType(contextMenuStrip.Items, typeof(DismissCurrentClassTask));
            contextMenuStrip.Items.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));
            // The directory-based load is the only entry between the two separators.
            MenuManager.AddMenuItemFromType(contextMenuStrip.Items, typeof(LoadADClassListTask));
            contextMenuStrip.Items.Add(Console.Singleton.GetString(StringTableKey.MenuSeparator));
            MenuManager.AddMenuItemFromType(contextMenuStrip.Items, typeof(SaveCurrentClassListTask));
            MenuManager.AddMenuItemFromType(contextMenuStrip.Items, typeof(CompareClassListTask));
            return contextMenuStrip;
        }
    }
}
