/*
 * Drives the classroom tab end to end through its main menu, toolbar, student list context menu
 * and dialogs, and checks each result either in the tab's controls or in the state the teacher
 * program records for a named student. Every read or action on a control goes through UiThread.Get
 * or UiThread.Do, and every wait goes through TeacherProgram.Until. The facts share the single tab
 * and its connection, and each one starts from what the one before it left. The first fact leaves
 * the tab built with four students in the details view. Later facts leave the view and the class
 * as they found them, and the last fact closes the window.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using IxlaZa.Wms.Plugin;
using IxlaZa.Wms.Teacher;
using IxlaZa.Wms.Teacher.CommandBus;
using Microsoft.SharedComputing.Utils;
using WmsTeacherStandIn;
using Xunit;
using Console = IxlaZa.Wms.Teacher.Console;

namespace IxlaZa.Wms.Tests
{
    /// <summary>
    /// What the classroom tab does, through the tab as the dashboard stand-in hosts it, with the
    /// teacher program stand-in as its peer. The tab is one per process and these tests go through
    /// its life in order, from the start to the close, so they run last.
    /// </summary>
    [Collection("~ Classroom tab, last: its close shuts the console down")]
    [TestCaseOrderer("IxlaZa.Wms.Tests.InOrder", "IxlaZa.Wms.Tests")]
    public class ClassroomTabTests
    {
        static MainTabControl Tab
        {
            get { return MainTabControl.Singleton; }
        }

        /// <summary>
        /// Depth-first search by exact Text. An item's own drop-down is searched before its later
        /// siblings, so the first match in that order wins, and null comes back when nothing
        /// matches. Mnemonic "&amp;" signs are not stripped here, unlike in Answer.
        /// </summary>
        static ToolStripItem Find(ToolStripItemCollection items, string text)
        {
            foreach (ToolStripItem item in items)
            {
                if (item.Text == text)
                {
                    return item;
                }
                var dropDown = item as ToolStripDropDownItem;
                ToolStripItem found = dropDown == null ? null : Find(dropDown.DropDownItems, text);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// Searches the main menu only, so toolbar and context menu items must be found with Find
        /// on their own collections. A missing text gives null, which Click's Assert.NotNull turns
        /// into a failure.
        /// </summary>
        static ToolStripItem MenuItem(string text)
        {
            return UiThread.Get(() => Find(Tab.MainMenu.Items, text));
        }

        static void Click(ToolStripItem item)
        {
            Assert.NotNull(item);
            // The menu state can reach the tab after the previous action has already returned, so
            // the click waits for the item to become enabled. It uses TeacherProgram.Until's own
            // timeout rather than the longer one passed by Until below.
            TeacherProgram.Until(() => UiThread.Get(() => item.Enabled), item.Text + " enabled");
            UiThread.Do(() => item.PerformClick());
        }

        /// <summary>
        /// Gives null when no listed student has the name, which lets the remove and add-back steps
        /// wait on absence and presence. Every item's Tag must be a Student, or the cast throws.
        /// </summary>
        static ListViewItem ItemOf(string name)
        {
            return UiThread.Get(() => Tab.StudentView.Items.Cast<ListViewItem>().FirstOrDefault(i => ((Student)i.Tag).StudentName == name));
        }

        /// <summary>
        /// Selects the named students in the list, as a user does; the list hands the selection on
        /// to the teacher program.
        /// </summary>
        static void Select(params string[] names)
        {
            // Every item is set, so any student who is not named is deselected. Names that are not
            // in the list are simply ignored.
            UiThread.Do(() =>
            {
                foreach (ListViewItem item in Tab.StudentView.Items)
                {
                    item.Selected = names.Contains(((Student)item.Tag).StudentName);
                }
            });
        }

        static void Until(Func<bool> condition, string what)
        {
            // A longer timeout of 15000, for waits that need a round trip through the teacher
            // program.
            TeacherProgram.Until(condition, what, 15000);
        }

        static Form RetryQuestion()
        {
            Form question = null;
            // The assignment inside the condition keeps the last form that was found, so it can be
            // returned. The question is told apart from the main window and the about box, which
            // may carry the same caption.
            Until(() => (question = UiThread.OpenForm(f => f.Text == Console.ProductName && f != UiThread.Window && !(f is AboutBox))) != null, "the retry question");
            return question;
        }

        static void Answer(Form question, string answer)
        {
            // The "&" mnemonic markers are removed so that "No" matches a button labelled "&No".
            // Single throws if no button matches, or if more than one does.
            UiThread.Do(() => question.Controls.OfType<Button>().Single(b => b.Text.Replace("&", "") == answer).PerformClick());
        }

        [Fact]
        public void StartAsksToRetryAndNoDisablesThenAConnectBuildsTheTab()
        {
            // The teacher program is stopped and the connect timeout cut to 1000 before the window
            // is shown, so that the tab's start fails and asks the retry question answered below.
            TeacherProgram.Stop();
            Console.DefaultConnectTimeout = 1000;
            // CreateDirectory also succeeds when the folder already exists. The empty folder then
            // stays the current directory for the rest of the run.
            string empty = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "no-teacher-here")).FullName;
            Environment.CurrentDirectory = empty;
            UiThread.Do(() => UiThread.Window.Show());

            Answer(RetryQuestion(), "No");
            Until(() => UiThread.Get(() => !Tab.Toolbar.Enabled && !Tab.MainMenu.Enabled), "menu and toolbar disabled");

            // The teacher program comes up and the console connects: the tab builds itself.
            UiThread.Do(() => { Tab.Toolbar.Enabled = true; Tab.MainMenu.Enabled = true; });
            TeacherProgram.Connect();
            Until(() => UiThread.Get(() => Tab.StudentView.Items.Count) == 4, "the students listed");
            Until(() => UiThread.Get(() => Tab.Toolbar.Visible && Tab.StudentView.View == View.Details && Tab.StudentView.Columns.Count == 10), "the toolbar and details view");
            Assert.Equal(new[] { "Demonstrate", "Monitor", "Restrict", "Administer", "View", "Help" },
                UiThread.Get(() => Tab.MainMenu.Items.Cast<ToolStripItem>().Select(i => i.Text).ToArray()));
            // Column 1 is the student name column; the sorting fact clicks this same index.
            Assert.Equal("Student", UiThread.Get(() => Tab.StudentView.Columns[1].Text));
        }

        [Fact]
        public void AMainMenuItemRunsItsTask()
        {
            Select("Ann Lee");
            Click(MenuItem("Blank Screen"));
            Until(() => TeacherProgram.Named("Ann Lee").IsBlanked, "Ann blanked");
            // Ben stays unblanked, which shows that the command reached only the selected student.
            Assert.False(TeacherProgram.Named("Ben Park").IsBlanked);
            Click(MenuItem("Unblank Screen"));
            Until(() => !TeacherProgram.Named("Ann Lee").IsBlanked, "Ann unblanked");
        }

        [Fact]
        public void ToolbarButtonsAndDropDownsRunTheirTasks()
        {
            Select("Ben Park");
            // Toolbar items are looked up by their Name key, not by their text.
            ToolStripItem mute = UiThread.Get(() => Tab.Toolbar.Items["btnMute"]);
            Assert.Equal("Mute speakers", UiThread.Get(() => mute.Text));
            // The same button is clicked twice: the first click sets the muted bit and the second
            // clears it.
            Click(mute);
            Until(() => (TeacherProgram.Named("Ben Park").State & Program.Muted) != 0, "Ben muted");
            Click(mute);
            Until(() => (TeacherProgram.Named("Ben Park").State & Program.Muted) == 0, "Ben unmuted");

            var limitWeb = (ToolStripDropDownButton)UiThread.Get(() => Tab.Toolbar.Items["btnLimitWeb"]);
            Assert.Equal("Limit the web", UiThread.Get(() => limitWeb.Text));
            // Drop-down entries are nested under the button, so they are found with Find in its
            // DropDownItems.
            Click(UiThread.Get(() => Find(limitWeb.DropDownItems, "Context Block All")));
            Until(() => (TeacherProgram.Named("Ben Park").State & Program.WebBlocked) != 0, "Ben's web blocked");
            Click(UiThread.Get(() => Find(limitWeb.DropDownItems, "Unblock Internet")));
            Until(() => (TeacherProgram.Named("Ben Park").State & Program.WebBlocked) == 0, "Ben's web unblocked");
        }

        [Fact]
        public void TheStudentListsContextMenuRunsItsTasks()
        {
            Select("Cara Diaz");
            ContextMenuStrip menu = UiThread.Get(() => Tab.StudentView.ContextMenuStrip);
            Click(UiThread.Get(() => Find(menu.Items, "Limit Printing")));
            Until(() => (TeacherProgram.Named("Cara Diaz").State & Program.PrinterBlocked) != 0, "Cara's printing limited");
            Click(UiThread.Get(() => Find(menu.Items, "Remove Print Limiting")));
            Until(() => (TeacherProgram.Named("Cara Diaz").State & Program.PrinterBlocked) == 0, "Cara's printing free");
        }

        [Fact]
        public void ItemsFollowTheTeachersMenuStates()
        {
            // The same item object is polled throughout, so this fact relies on the menus not
            // being rebuilt before it ends.
            ToolStripItem stop = MenuItem("Stop Showing Teacher's Screen");
            Assert.False(UiThread.Get(() => stop.Enabled));
            // Details is checked here because the first fact left the list in the details view.
            Assert.True(UiThread.Get(() => ((ToolStripMenuItem)MenuItem("View Details")).Checked));
            Click(MenuItem("Show Teacher's Screen Full Screen"));
            Until(() => UiThread.Get(() => stop.Enabled), "stop showing enabled");
            Click(stop);
            Until(() => UiThread.Get(() => !stop.Enabled), "stop showing disabled");
        }

        [Fact]
        public void TheStudentListLeavesReturnsSortsAndSelectsBothWays()
        {
            Select("Dev Shah");
            Click(MenuItem("Remove Students From Class"));
            Until(() => ItemOf("Dev Shah") == null, "Dev gone from the list");
            Click(MenuItem("Add Selected Student Back Into Class"));
            Until(() => ItemOf("Dev Shah") != null, "Dev back in the list");

            // OnColumnClick is protected, so it is invoked through reflection to act as a click on
            // the header of column 1.
            MethodInfo columnClick = typeof(System.Windows.Forms.ListView).GetMethod("OnColumnClick", BindingFlags.NonPublic | BindingFlags.Instance);
            Func<string[]> names = () => UiThread.Get(() => Tab.StudentView.Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text).ToArray());
            UiThread.Do(() => columnClick.Invoke(Tab.StudentView, new object[] { new ColumnClickEventArgs(1) }));
            // The first click sorts names in ascending order, and a second click on the same
            // column reverses the order.
            Assert.Equal(new[] { "Ann Lee", "Ben Park", "Cara Diaz", "Dev Shah" }, names());
            UiThread.Do(() => columnClick.Invoke(Tab.StudentView, new object[] { new ColumnClickEventArgs(1) }));
            Assert.Equal(new[] { "Dev Shah", "Cara Diaz", "Ben Park", "Ann Lee" }, names());

            // The teacher program's own choice of a student comes back as the list's selection.
            Select("Ann Lee", "Ben Park");
            Click(MenuItem("Choose Random Student"));
            Until(() => UiThread.Get(() => Tab.StudentView.SelectedItems.Count) == 1, "one student chosen");
        }

        [Fact]
        public void ViewsSwitchBetweenThumbnailsDetailsAndTheScreenFeed()
        {
            Click(MenuItem("Thumbnails Small"));
            // Small thumbnails are 64 by 63 in the large icon view, while extra large thumbnails
            // are 256 by 207.
            Until(() => UiThread.Get(() => Tab.StudentView.View == View.LargeIcon && Tab.StudentView.LargeImageList.ImageSize == new Size(64, 63)), "small thumbnails");
            Click(MenuItem("View Details"));
            Until(() => UiThread.Get(() => Tab.StudentView.View == View.Details), "details");

            Click(MenuItem("Screen Feed"));
            Until(() => UiThread.Get(() => Tab.RemoteDisplayWindow.Visible && !Tab.StudentView.Visible), "the screen feed");
            Click(MenuItem("Screen Feed"));
            Until(() => UiThread.Get(() => !Tab.RemoteDisplayWindow.Visible && Tab.StudentView.Visible), "the list again");

            // A thumbnail size chosen from the screen feed closes the feed first.
            Click(MenuItem("Screen Feed"));
            Until(() => UiThread.Get(() => Tab.RemoteDisplayWindow.Visible), "the screen feed again");
            Click(MenuItem("Thumbnails Extra Large"));
            Until(() => UiThread.Get(() => Tab.StudentView.LargeImageList.ImageSize == new Size(256, 207)), "extra large thumbnails");
            // There is one thumbnail per student, four in all.
            Assert.Equal(4, UiThread.Get(() => Tab.StudentView.LargeImageList.Images.Count));
            Until(() => UiThread.Get(() => !Tab.RemoteDisplayWindow.Visible && Tab.StudentView.Visible), "the thumbnails shown");
            // Besides closing the feed, the thumbnail choice clears the screen feed check.
            Assert.False(Console.Singleton.IsMenuItemChecked(WmsApiCommand.IdmViewScreenFeed));
            // Returning to details restores the view that later facts expect.
            Click(MenuItem("View Details"));
            Until(() => UiThread.Get(() => Tab.StudentView.View == View.Details), "details again");
        }

        [Fact]
        public void TheStatusAndEnrollmentWindowsShowTheMessages()
        {
            Click(MenuItem("Status Window"));
            Until(() => UiThread.Get(() => Tab.StatusView.Visible && Tab.StatusView.Columns.Count == 1 && Tab.StatusView.Columns[0].Text == "Status Messages"), "the status window");
            // The ready message was sent when the console first synchronized. It is read once,
            // without a wait, after the window has been seen to be visible.
            Assert.Contains("Teacher program ready: 4 students in class", UiThread.Get(() => Tab.StatusView.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray()));
            Until(() => Console.Singleton.IsMenuItemChecked(WmsApiCommand.IdmViewStatusWindow), "the status window item checked");
            Click(MenuItem("Status Window"));
            Until(() => UiThread.Get(() => !Tab.StatusView.Visible), "the status window closed");

            Click(MenuItem("Enrollment Messages Window"));
            // The enrollment messages share StatusView with the status messages; only the column
            // heading tells them apart.
            Until(() => UiThread.Get(() => Tab.StatusView.Visible && Tab.StatusView.Columns[0].Text == "Enrollment Messages"), "the enrollment window");
            Until(() => Console.Singleton.IsMenuItemChecked(WmsApiCommand.IdmShowEnrollmentMessages2), "the enrollment item checked");
            Click(MenuItem("Enrollment Messages Window"));
            Until(() => UiThread.Get(() => !Tab.StatusView.Visible), "the enrollment window closed");
        }

        [Fact]
        public void ConsoleStatesShowAndHideTheRemoteDisplay()
        {
            Select("Ann Lee");
            Click(MenuItem("View Student Screen"));
            Until(() => UiThread.Get(() => Tab.RemoteDisplayWindow.Visible && !Tab.StudentView.Visible), "the remote display");
            Click(MenuItem("Stop Viewing Student Screen"));
            Until(() => UiThread.Get(() => !Tab.RemoteDisplayWindow.Visible && Tab.StudentView.Visible), "the list again");
            // After stopping the view, the console state must be back to Active.
            Assert.Equal(ConsoleState.Active, Console.Singleton.State);
        }

        [Fact]
        public void TheAboutBoxShowsTheProduct()
        {
            Click(MenuItem("About"));
            Form about = null;
            Until(() => (about = UiThread.OpenForm(f => f is AboutBox)) != null, "the about box");
            Assert.Equal(Console.ProductName, UiThread.Get(() => about.Text));
            UiThread.Do(() => ((Form)about).AcceptButton.PerformClick());
            Until(() => UiThread.OpenForm(f => f is AboutBox) == null, "the about box closed");
        }

        [Fact]
        public void ALostConnectionTearsTheMenusDownAndAYesReconnects()
        {
            // The old menu object is kept so that the rebuild can be detected by reference, since
            // it is replaced by a different object.
            ToolStripMenuItem demonstrate = IxlaZa.Wms.Plugin.Menu.MainMenu.DemonstrateMenu;
            TeacherProgram.Stop();
            // The start's fifteen load attempts are spent (only a Yes gives new ones), so the tab
            // asks first; Yes starts the teacher program again.
            Answer(RetryQuestion(), "Yes");
            Until(() => IxlaZa.Wms.Plugin.Menu.MainMenu.DemonstrateMenu != demonstrate && IxlaZa.Wms.Plugin.Menu.MainMenu.DemonstrateMenu != null, "the menus rebuilt");
            Until(() => Console.Singleton.CommandPipe.IsConnected && UiThread.Get(() => Tab.StudentView.Items.Count) == 4, "the class again");
            // The teacher program counts as loaded again after the Yes.
            Assert.True(Console.WmsTeacherLoaded);
            Assert.True(UiThread.Get(() => Tab.Toolbar.Visible));
        }

        [Fact]
        public void ClosingStopsWhatRunsAndDisposesTheConsole()
        {
            // Co-browsing is left on, so that the close must be seen to turn it off.
            Click(MenuItem("Co-browse"));
            Until(() => Console.Singleton.IsMenuItemChecked(WmsApiCommand.IdmCoBrowse), "co-browsing");
            UiThread.Do(() => UiThread.Window.Close());
            // These asserts follow the close with no wait, so the shutdown flag, the cleared
            // co-browse check and the closed pipe must all be in place by the time UiThread.Do
            // returns.
            Assert.True(ShutdownManager.Singleton.IsShuttingDown);
            Assert.False(Console.Singleton.IsMenuItemChecked(WmsApiCommand.IdmCoBrowse));
            Assert.False(Console.Singleton.CommandPipe.IsConnected);
        }
    }
}
