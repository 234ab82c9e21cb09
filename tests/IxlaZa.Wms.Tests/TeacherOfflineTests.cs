/*
 * Tests the teacher library with no teacher program connected. It covers local strings, task
 * parameter checks, product and session facts, and how ResponseManager turns the teacher's frames
 * into students, menu states, console state and events. Frames built by Frames are fed to the
 * shared Console.Singleton's ResponseManager as though they came from its command pipe. Tests that
 * collect events subscribe, feed inside a Dispatcher and unsubscribe in finally, so later tests
 * see no stale handlers. Each test uses its own address and port and removes its student
 * afterwards, because Console.Singleton keeps students across tests.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using IxlaZa.Wms.Teacher;
using IxlaZa.Wms.Teacher.CommandBus;
using IxlaZa.Wms.Teacher.ConsoleTask;
using WmsTeacherStandIn;
using Xunit;
using Console = IxlaZa.Wms.Teacher.Console;

namespace IxlaZa.Wms.Tests
{
    /// <summary>
    /// The teacher library where no teacher program is needed: local strings, task rules, product
    /// and session facts, and the rules by which ResponseManager reads the teacher's frames.
    /// </summary>
    public class TeacherOfflineTests
    {
        /// <summary>
        /// Short names for the frame commands used below.
        /// </summary>
        const uint RemoveStudent = Program.RemoveStudent, StudentThumbnail = Program.StudentThumbnail,
            UpdateMenus = Program.UpdateMenus, AddStatusMessage = Program.AddStatusMessage, SelectStudents = Program.SelectStudents;

        static Pipe Pipe { get { return Console.Singleton.CommandPipe; } }
        static ResponseManager Manager { get { return Pipe.ResponseManager; } }

        /// <summary>
        /// Hands a frame to ResponseManager as though the pipe had received it.
        /// </summary>
        static void Feed(ResponseReceivedEventArgs frame)
        {
            Manager.ResponseReceived(Pipe, frame);
        }

        [Fact]
        public void GetStringFallsBackToTheLocalTableThenToMissing()
        {
            // With the pipe disconnected, known keys come from the local table. The toolbar entry
            // is a single string of 31 names split by a bar, and a key the table lacks yields
            // <Missing>.
            Assert.False(Pipe.IsConnected);
            Assert.Equal("Demonstrate", Console.Singleton.GetString(StringTableKey.PopupDemonstrate));
            Assert.Equal("-", Console.Singleton.GetString(StringTableKey.MenuSeparator));
            Assert.Equal(31, Console.Singleton.GetString(StringTableKey.ToolbarButtonStrings).Split('|').Length);
            Assert.Equal("<Missing>", Console.Singleton.GetString(StringTableKey.ColumnVersion));
        }

        [Fact]
        public void TasksCannotRunWhileDisconnectedAndRefuseAWrongParameter()
        {
            // While disconnected, BlankScreenTask cannot run but SelectStudentsTask can. Each
            // Execute given a parameter of the wrong type throws ArgumentException. A CommandTask
            // for WmsApiCommand.None throws InvalidOperationException even from CanExecute.
            Assert.False(new BlankScreenTask().CanExecute(null));
            Assert.True(new SelectStudentsTask().CanExecute(null));
            Assert.Throws<ArgumentException>(() => new BlankScreenTask().Execute("not students"));
            Assert.Throws<ArgumentException>(() => new EnableTeacherMicRCTask().Execute(42));
            Assert.Throws<ArgumentException>(() => new ResizeWindowTask().Execute(null));
            Assert.Throws<ArgumentException>(() => new SendMessageTask(WmsApiMessage.WM_SIZE).Execute("no args"));
            Assert.Throws<InvalidOperationException>(() => new CommandTask(WmsApiCommand.None).CanExecute(null));
        }

        [Fact]
        public void ProductAndSessionFacts()
        {
            Assert.Equal("IxlaZa Classroom", Console.ProductName);
            Assert.NotEmpty(Console.ProductDescription);
            // The icon is disposed once its 32 pixel width has been read.
            using (var icon = Console.Icon)
            {
                Assert.Equal(32, icon.Width);
            }
            // No console is running and rail mode is off. The session id equals the session of the
            // current process.
            Assert.False(Console.Exists());
            Assert.False(Console.Singleton.IsRailMode);
            Assert.NotEmpty(Console.Singleton.LocalComputerName);
            Assert.Equal((uint)System.Diagnostics.Process.GetCurrentProcess().SessionId, Console.Singleton.SessionId);
        }

        [Fact]
        public void StudentsAreAddedUpdatedAndRemovedWithListChanges()
        {
            // The handler may run on another thread, so the list is locked. Each change releases
            // the semaphore once, letting the test wait for exactly one change at a time, with
            // five seconds allowed for each.
            var changes = new List<StudentListChangedEventArgs>();
            var done = new SemaphoreSlim(0);
            StudentListChangedResponseEventHandler handler = (s, e) => { lock (changes) changes.Add(e); done.Release(); };
            Manager.StudentListChanged += handler;
            try
            {
                using (new Dispatcher(Manager))
                {
                    // Ann comes in with channel 3 and machine name pc-Ann from her frame, and the
                    // first list change is her addition.
                    Feed(Frames.Student(0x0100007f, 5001, "Ann", 1));
                    Assert.True(done.Wait(5000));
                    Student ann = Console.Singleton.FindStudentByAddressAndPort(0x0100007f, 5001);
                    Assert.Equal("Ann", ann.StudentName);
                    Assert.Equal("pc-Ann", ann.MachineName);
                    Assert.Equal(3u, ann.Channel);

                    // An update of a known student changes it in place and is no list change.
                    Feed(Frames.Student(0x0100007f, 5001, "Ann", 3));
                    // The same Student object comes back, and state 3 makes it blanked. Since this
                    // update raises no change, the next Wait is released only by the removal.
                    Assert.Same(ann, Console.Singleton.FindStudentByAddressAndPort(0x0100007f, 5001));
                    Assert.True(ann.IsBlanked);

                    Feed(Frames.Args(new Frame(RemoveStudent, 0).Add(0x0100007fu, 5001u, "pc-Ann")));
                    Assert.True(done.Wait(5000));
                    Assert.Null(Console.Singleton.FindStudentByAddressAndPort(0x0100007f, 5001));
                }
                // Exactly two changes are recorded, Added then Removed, and both are for Ann.
                Assert.Equal(new List<StudentListChange> { StudentListChange.Added, StudentListChange.Removed }, changes.ConvertAll(c => c.Change));
                Assert.All(changes, c => Assert.Equal("Ann", c.Student.StudentName));
            }
            finally
            {
                Manager.StudentListChanged -= handler;
            }
        }

        [Fact]
        public void ImagesWithinTheFrameAreTakenAndOutOfBoundsOnesSkipped()
        {
            // Nothing waits after these feeds, so each assert relies on the student being stored
            // by the time ResponseReceived returns. The first icon is sent with its length and
            // gives Ben a 16 pixel wide state icon.
            Feed(Frames.Student(0x0200007f, 5002, "Ben", 1, new EncodedImage { Data = Frames.Png(16, 16), WithLength = true }));
            Student ben = Console.Singleton.FindStudentByAddressAndPort(0x0200007f, 5002);
            Assert.Equal(16, ben.StateIconImage.Width);

            // An icon said to run past the frame's end is logged and skipped; the rest applies.
            var bad = Frames.Student(0x0200007f, 5002, "Ben", 2, new EncodedImage { Data = Frames.Png(8, 8), WithLength = true });
            BitConverter.GetBytes(100000u).CopyTo(bad.Payload, 68);
            Feed(bad);
            // The 16 pixel width from the first icon is what must survive the patched frame.
            Assert.Equal(16, ben.StateIconImage.Width);
            Assert.True(ben.IsBlanked);

            // A 64 by 48 thumbnail frame gives Ben a thumbnail 48 pixels high.
            Feed(Frames.Args(new Frame(StudentThumbnail, 0).Add(0x0200007fu, 5002u, "pc-Ben", new EncodedImage { Data = Frames.Png(64, 48) })));
            Assert.Equal(48, ben.Thumbnail.Height);

            var past = Frames.Args(new Frame(StudentThumbnail, 0).Add(0x0200007fu, 5002u, "pc-Ben", new EncodedImage { Data = Frames.Png(20, 20) }));
            // Writing 900000 at payload offset 24 puts the thumbnail out of bounds, so the earlier
            // 48 pixel high thumbnail stays.
            BitConverter.GetBytes(900000u).CopyTo(past.Payload, 24);
            Feed(past);
            Assert.Equal(48, ben.Thumbnail.Height);
            // Ben is removed directly, so the shared Console keeps no leftover student.
            Console.Singleton.RemoveStudent(ben);
        }

        [Fact]
        public void MenuStatesSetEnabledAndCheckedAndInvalidIdsAreSkipped()
        {
            var reported = new List<MenuItem>();
            UpdateMenusResponseEventHandler handler = (s, e) => { lock (reported) reported.AddRange(e.MenuItems); };
            Manager.UpdateMenus += handler;
            try
            {
                using (new Dispatcher(Manager))
                {
                    // The frame carries pairs of id and flags. 0x8 on large thumbnails marks it
                    // checked, 0x2 on blank screen leaves it disabled, and 0 on unblank leaves it
                    // enabled and unchecked. The ids 0 and 50000 are skipped, so three items are
                    // reported.
                    Feed(Frames.Args(new Frame(UpdateMenus, 0).Add(
                        (uint)WmsApiCommand.IdmThumbnailsLarge, 0x8u,
                        0u, 0x8u,
                        (uint)WmsApiCommand.IdmBlankScreen, 0x2u,
                        50000u, 0u,
                        (uint)WmsApiCommand.IdmUnblankScreen, 0u)));
                }
            }
            finally
            {
                Manager.UpdateMenus -= handler;
            }
            Assert.Equal(3, reported.Count);
            Assert.True(Console.Singleton.IsMenuItemChecked(WmsApiCommand.IdmThumbnailsLarge));
            // A freshly made task reports Checked from the stored menu state.
            Assert.True(new ChangeToLargeThumbnailsViewTask().Checked);
            Assert.False(Console.Singleton.IsMenuItemEnabled(WmsApiCommand.IdmBlankScreen));
            Assert.True(Console.Singleton.IsMenuItemEnabled(WmsApiCommand.IdmUnblankScreen));
            Assert.False(Console.Singleton.IsMenuItemChecked(WmsApiCommand.IdmUnblankScreen));
            // IdmVote, which no frame mentioned, counts as disabled.
            Assert.False(Console.Singleton.IsMenuItemEnabled(WmsApiCommand.IdmVote));
        }

        [Fact]
        public void ConsoleStatusSetsStateAndFlagsAndRefusesAnUndefinedState()
        {
            var changed = new List<string>();
            System.ComponentModel.PropertyChangedEventHandler handler = (s, e) => changed.Add(e.PropertyName);
            Console.Singleton.PropertyChanged += handler;
            try
            {
                // Peeking with refreshing set stores both values, and PropertyChanged names State
                // and HasSelectedChanged.
                Manager.OnUpdateConsole(new UpdateConsoleStatusResponseEventArgs { TeacherState = (uint)ConsoleState.Peeking, RefreshingStudentList = true, SelectionChanged = true, MachineNamesUnique = false });
                Assert.Equal(ConsoleState.Peeking, Console.Singleton.State);
                Assert.True(Console.Singleton.IsRefreshingStudentList);
                Assert.Contains("State", changed);
                Assert.Contains("HasSelectedChanged", changed);

                // With machine names not unique, only address and port match a student.
                Feed(Frames.Student(0x0300007f, 5003, "Cy", 1));
                // With a wrong port only the machine name could match, so the lookup fails. Once
                // MachineNamesUnique turns on, pc-Cy alone finds Cy despite port 6000.
                Assert.Null(Console.Singleton.FindStudentByAddressAndPort(0x0300007f, 6000, "pc-Cy"));
                Manager.OnUpdateConsole(new UpdateConsoleStatusResponseEventArgs { TeacherState = (uint)ConsoleState.Active, MachineNamesUnique = true });
                Student cy = Console.Singleton.FindStudentByAddressAndPort(0x0300007f, 6000, "pc-Cy");
                Assert.Equal("Cy", cy.StudentName);
                Console.Singleton.RemoveStudent(cy);

                // State 99 is not a ConsoleState, so the call throws InvalidCastException. The
                // refreshing flag sent with it is not applied either, so the state stays Active
                // and refreshing stays false.
                Assert.Throws<InvalidCastException>(() => Manager.OnUpdateConsole(new UpdateConsoleStatusResponseEventArgs { TeacherState = 99, RefreshingStudentList = true }));
                Assert.Equal(ConsoleState.Active, Console.Singleton.State);
                Assert.False(Console.Singleton.IsRefreshingStudentList);
            }
            finally
            {
                Console.Singleton.PropertyChanged -= handler;
            }
        }

        [Fact]
        public void StatusMessagesAndSelectionsReachSubscribers()
        {
            string message = null;
            SelectStudentsResponseEventArgs selection = null;
            AddStatusMessageResponseEventHandler onMessage = (s, e) => message = e.Message;
            SelectStudentsResponseEventHandler onSelect = (s, e) => selection = e;
            Manager.AddStatusMessage += onMessage;
            Manager.SelectStudents += onSelect;
            try
            {
                // Di is known before the selections arrive. The selection for an address and port
                // with no student leaves the handler's last value as Di's.
                Feed(Frames.Student(0x0400007f, 5004, "Di", 1));
                using (new Dispatcher(Manager))
                {
                    Feed(Frames.Args(new Frame(AddStatusMessage, 0).Add("Blanked Di")));
                    Feed(Frames.Args(new Frame(SelectStudents, 0).Add(0x0400007fu, 5004u, 1u)));
                    Feed(Frames.Args(new Frame(SelectStudents, 0).Add(0x0500007fu, 5005u, 1u)));
                }
            }
            finally
            {
                Manager.AddStatusMessage -= onMessage;
                Manager.SelectStudents -= onSelect;
            }
            // The subscribers received the message text and Di's selection with Selected set.
            Assert.Equal("Blanked Di", message);
            Assert.Equal("Di", selection.Student.StudentName);
            Assert.True(selection.Selected);
            Console.Singleton.RemoveStudent(selection.Student);
        }
    }
}
