/*
 * Tests the classroom tab's list sorting, menu text handling, status list title and student list,
 * the last against the teacher program. The sorting and menu-text tests work on bare controls. The
 * student-list tests feed frames into the shared ResponseManager of Console.Singleton's command
 * pipe inside a Dispatcher, and read the list only through UiThread. Each student-list test uses
 * its own address and port and removes its student before finishing, because the Console singleton
 * outlives any one test.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using IxlaZa.Wms.Plugin.Menu;
using IxlaZa.Wms.Plugin.PluginTask;
using IxlaZa.Wms.Plugin.StatusView;
using IxlaZa.Wms.Plugin.StudentListView;
using IxlaZa.Wms.Teacher;
using IxlaZa.Wms.Teacher.CommandBus;
using IxlaZa.Wms.Teacher.ConsoleTask;
using WmsTeacherStandIn;
using Xunit;
using Console = IxlaZa.Wms.Teacher.Console;
using StudentList = IxlaZa.Wms.Plugin.StudentListView.ListView;

namespace IxlaZa.Wms.Tests
{
    /// <summary>
    /// The rules the classroom tab rests on, through its own code.
    /// </summary>
    public class PluginRuleTests : IDisposable
    {
        /// <summary>
        /// xUnit builds one instance per test and disposes it afterwards, so the command pipe is
        /// closed at the end of every test, whether it passed or failed.
        /// </summary>
        public void Dispose()
        {
            Console.Singleton.CloseCommandPipe();
        }

        /// <summary>
        /// Builds a row whose first column is empty and whose second holds the name, tagged with a
        /// Student of the given state flags. As the asserts below show, the comparer reads the
        /// state at column 0 and the text at column 1.
        /// </summary>
        static ListViewItem Item(string name, uint state)
        {
            var item = new ListViewItem(new[] { "", name }) { Tag = new Student { State = state } };
            return item;
        }

        [Fact]
        public void ComparerSortsByStatusThenByTextInBothDirections()
        {
            // Column 0 orders by state alone: blanked comes before plain Normal, which comes
            // before a state of 0, and iPhone comes after PC. Ann and Eve, with the same state,
            // compare equal despite their names. Descending gives the negated result for every
            // pair.
            ListViewItem pc = Item("Ann", Program.Normal), blanked = Item("Ben", Program.Normal | Program.Blanked),
                notNormal = Item("Cy", 0), iPhone = Item("Di", 0x10000000 | Program.Normal);
            var up = new ListViewItemComparer(0, SortOrder.Ascending);
            var down = new ListViewItemComparer(0, SortOrder.Descending);
            Assert.Equal(-1, up.Compare(blanked, pc));
            Assert.Equal(1, down.Compare(blanked, pc));
            Assert.Equal(-1, up.Compare(pc, notNormal));
            Assert.Equal(1, down.Compare(pc, notNormal));
            Assert.Equal(1, up.Compare(iPhone, pc));
            Assert.Equal(-1, down.Compare(iPhone, pc));
            Assert.Equal(0, up.Compare(pc, Item("Eve", Program.Normal)));

            // Macs come first, then PCs, then iPhones, each way round and in both directions.
            ListViewItem mac = Item("Fay", 0x20000 | Program.Normal);
            // Each comparison is run both ways round, so a sign that held in only one direction
            // would fail.
            Assert.Equal(new[] { -1, 1, -1, 1 }, new[] { up.Compare(mac, pc), up.Compare(pc, mac), up.Compare(mac, iPhone), up.Compare(iPhone, mac) });
            Assert.Equal(new[] { 1, -1, 1, -1 }, new[] { down.Compare(mac, pc), down.Compare(pc, mac), down.Compare(mac, iPhone), down.Compare(iPhone, mac) });

            // At column 1 the names decide: Ann sorts before Ben ascending and after it
            // descending, even though Ben is blanked.
            Assert.True(new ListViewItemComparer(1, SortOrder.Ascending).Compare(pc, blanked) < 0);
            Assert.True(new ListViewItemComparer(1, SortOrder.Descending).Compare(pc, blanked) > 0);
        }

        [Fact]
        public void FilterAcceleratorsDropsTheTextAfterTheLastTab()
        {
            // Only the last tab splits the text, so three tab-joined parts keep the first two with
            // their tab. Text without a tab comes back unchanged, and null comes back null.
            Assert.Equal("Blank Screen", MenuManager.FilterAccelerators("Blank Screen\tCtrl+B"));
            Assert.Equal("a\tb", MenuManager.FilterAccelerators("a\tb\tc"));
            Assert.Equal("Refresh", MenuManager.FilterAccelerators("Refresh"));
            Assert.Null(MenuManager.FilterAccelerators(null));
        }

        [Fact]
        public void AddMenuItemFromTypeMakesAnItemOfTheRegisteredTask()
        {
            // Building the menu items needs the UI thread's window and a connected teacher, so
            // both are in place before any item is added.
            Assert.NotNull(UiThread.Window);
            TeacherProgram.Connect();
            var strip = new ToolStrip();
            MenuManager.AddMenuItemFromType(strip.Items, typeof(BlankScreenTask));
            // Both namespaces have a RefreshViewTask. The teacher's type goes in, and the item is
            // tagged with the plugin's own task. BlankScreenTask's item carries the very instance
            // TaskManager holds for that type.
            MenuManager.AddMenuItemFromType(strip.Items, typeof(IxlaZa.Wms.Teacher.ConsoleTask.RefreshViewTask));
            Assert.Equal(new[] { "Blank Screen", "Refresh" }, strip.Items.Cast<ToolStripItem>().Select(i => i.Text));
            Assert.Same(TaskManager.Singleton.GetTask(typeof(BlankScreenTask)), strip.Items[0].Tag);
            Assert.IsType<IxlaZa.Wms.Plugin.PluginTask.RefreshViewTask>(strip.Items[1].Tag);
        }

        [Fact]
        public void SetTitleHeadsTheListWithTheStatusOrTheEnrollmentTitle()
        {
            TeacherProgram.Connect();
            // Each SetTitle call leaves exactly one column, whose header text is the title of the
            // given kind.
            var status = new List();
            status.SetTitle(StatusViewTitle.StatusMessages);
            Assert.Equal("Status Messages", status.Columns.Cast<ColumnHeader>().Single().Text);
            status.SetTitle(StatusViewTitle.EnrollmentMessages);
            Assert.Equal("Enrollment Messages", status.Columns.Cast<ColumnHeader>().Single().Text);
        }

        /// <summary>
        /// A student list on a window, following the teacher's frames as fed to ResponseManager.
        /// </summary>
        static StudentList List
        {
            // Every read of this list's items below is wrapped in UiThread.Get, so it runs on the
            // UI thread.
            get { return UiThread.StudentList; }
        }

        static ListViewItem ItemOf(string name)
        {
            // Returns null when no row's Student has that name, which is what the removal checks
            // wait for.
            return UiThread.Get(() => List.Items.Cast<ListViewItem>().FirstOrDefault(i => ((Student)i.Tag).StudentName == name));
        }

        [Fact]
        public void StudentListFollowsTheTeachersFrames()
        {
            // Address 0x0600007f with port 5006 belongs to this test only, so its student does not
            // clash with those of other tests in the shared Console.
            ResponseManager manager = Console.Singleton.CommandPipe.ResponseManager;
            Assert.NotNull(List);
            // The Dispatcher stays in place for the whole exchange and is disposed at the end of
            // the block.
            using (new Dispatcher(manager))
            {
                manager.ResponseReceived(Console.Singleton.CommandPipe, Frames.Student(0x0600007f, 5006, "Fay", Program.Normal));
                // Each check is polled through TeacherProgram.Until rather than asserted once,
                // with a label naming what it waits for.
                TeacherProgram.Until(() => ItemOf("Fay") != null, "Fay's item");
                // The third column holds login_Fay, taken from Fay's frame.
                Assert.Equal("login_Fay", UiThread.Get(() => ItemOf("Fay").SubItems[2].Text));

                var update = Frames.Student(0x0600007f, 5006, "Fay", Program.Normal);
                // Zeroing four bytes at payload offset 48 and feeding the same student again must
                // empty the seventh column, so a known student's row is updated from a later
                // frame.
                BitConverter.GetBytes(0u).CopyTo(update.Payload, 48);
                manager.ResponseReceived(Console.Singleton.CommandPipe, update);
                TeacherProgram.Until(() => UiThread.Get(() => ItemOf("Fay").SubItems[6].Text) == "", "Fay's application to clear");

                // A SelectStudents frame with address, port and 1 selects the row; a RemoveStudent
                // frame with address, port and machine name takes it out.
                manager.ResponseReceived(Console.Singleton.CommandPipe, Frames.Args(new Frame(Program.SelectStudents, 0).Add(0x0600007fu, 5006u, 1u)));
                TeacherProgram.Until(() => UiThread.Get(() => ItemOf("Fay").Selected), "Fay selected");

                manager.ResponseReceived(Console.Singleton.CommandPipe, Frames.Args(new Frame(Program.RemoveStudent, 0).Add(0x0600007fu, 5006u, "pc-Fay")));
                TeacherProgram.Until(() => ItemOf("Fay") == null, "Fay's item gone");
            }
        }

        [Fact]
        public void OnViewChangedShowsThumbnailsAtTheGivenSize()
        {
            ResponseManager manager = Console.Singleton.CommandPipe.ResponseManager;
            Assert.NotNull(List);
            using (new Dispatcher(manager))
            {
                // Gus gets a 256 by 207 thumbnail before the view changes, so the large icon view
                // has an image to show.
                manager.ResponseReceived(Console.Singleton.CommandPipe, Frames.Student(0x0700007f, 5007, "Gus", Program.Normal));
                manager.ResponseReceived(Console.Singleton.CommandPipe, Frames.Args(new Frame(Program.StudentThumbnail, 0).Add(0x0700007fu, 5007u, "pc-Gus", new EncodedImage { Data = Frames.Png(256, 207) })));
                TeacherProgram.Until(() => ItemOf("Gus") != null, "Gus's item");

                // OnViewChanging comes before View is set, and OnViewChanged comes after it with
                // the thumbnail size. At 128 by 111 the large image list takes that size and holds
                // Gus's single image, and the item text becomes his name.
                List.OnViewChanging();
                UiThread.Do(() => List.View = View.LargeIcon);
                List.OnViewChanged(128, 111);
                Assert.Equal(new Size(128, 111), UiThread.Get(() => List.LargeImageList.ImageSize));
                Assert.Equal(1, UiThread.Get(() => List.LargeImageList.Images.Count));
                Assert.Equal("Gus", UiThread.Get(() => ItemOf("Gus").Text));

                // Back in Details view with a size of 0, 0, the item text is emptied again.
                List.OnViewChanging();
                UiThread.Do(() => List.View = View.Details);
                List.OnViewChanged(0, 0);
                Assert.Equal("", UiThread.Get(() => ItemOf("Gus").Text));
                // Removing Gus leaves the shared list without this test's student.
                manager.ResponseReceived(Console.Singleton.CommandPipe, Frames.Args(new Frame(Program.RemoveStudent, 0).Add(0x0700007fu, 5007u, "pc-Gus")));
                TeacherProgram.Until(() => ItemOf("Gus") == null, "Gus's item gone");
            }
        }
    }
}
