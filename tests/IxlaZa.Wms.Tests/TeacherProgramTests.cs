/*
 * Drives the teacher library against a real teacher program process and against FakeTeacher, a
 * pipe server owned by the test, covering connect and sync, keep-alive, disconnect, commands,
 * selection, the student list, menu and console state, status messages and strings. All tests
 * share Console.Singleton, and InOrder runs them in the order written, so state carries over: the
 * teacher program launched by the first test keeps running, and tests that need FakeTeacher stop
 * it first because the pipe allows one server. TeacherProgram.Connect reconnects a closed pipe and
 * waits for the four-student class. Anything that arrives asynchronously is polled with
 * TeacherProgram.Until rather than asserted at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using IxlaZa.Wms.Teacher;
using IxlaZa.Wms.Teacher.CommandBus;
using IxlaZa.Wms.Teacher.ConsoleTask;
using Xunit;
using Console = IxlaZa.Wms.Teacher.Console;

namespace IxlaZa.Wms.Tests
{
    /// <summary>
    /// What the teacher library does with the teacher program (its stand-in) as the peer, through
    /// Console.Singleton, the tasks and the pipe. Each test leaves the pipe closed.
    /// </summary>
    public class TeacherProgramTests : IDisposable
    {
        /// <summary>
        /// Filled by the AddStatusMessage handler, which may run on a different thread from the
        /// test, so every read and write locks the list.
        /// </summary>
        readonly List<string> messages = new List<string>();
        /// <summary>
        /// Kept in a field so Dispose removes the same delegate instance it added; a new lambda
        /// there would not unsubscribe.
        /// </summary>
        readonly AddStatusMessageResponseEventHandler onMessage;

        public TeacherProgramTests()
        {
            onMessage = (s, e) => { lock (messages) messages.Add(e.Message); };
            Console.Singleton.CommandPipe.ResponseManager.AddStatusMessage += onMessage;
        }

        /// <summary>
        /// xUnit makes a fresh instance for each test and disposes it afterwards, so the handler is
        /// added and removed once per test and the next test finds the pipe closed.
        /// </summary>
        public void Dispose()
        {
            Console.Singleton.CommandPipe.ResponseManager.AddStatusMessage -= onMessage;
            Console.Singleton.CloseCommandPipe();
        }

        /// <summary>
        /// Polls every 20 ms for up to 10000 ms; it matches any message recorded since this
        /// instance was built, not only ones after the call.
        /// </summary>
        void ExpectMessage(string text)
        {
            TeacherProgram.Until(() => { lock (messages) return messages.Contains(text); }, "the status message " + text);
        }

        /// <summary>
        /// As the first test in the order, this leaves a teacher program running from the base
        /// directory for the tests after it.
        /// </summary>
        [Fact]
        public void LaunchStartsTheTeacherProgramFromTheWorkingFolder()
        {
            Assert.Equal("WmsTeacher.exe", Console.WmsTeacherPath);
            TeacherProgram.Stop();
            // WmsTeacherPath is a bare file name, so it is looked up in the working folder; the
            // temp folder has no such file and the load fails.
            Environment.CurrentDirectory = System.IO.Path.GetTempPath();
            Assert.False(Console.LoadWmsTeacher());
            Assert.False(Console.WmsTeacherLoaded);

            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            Assert.True(Console.LoadWmsTeacher());
            // LoadWmsTeacher returns before the process counts as loaded, so the flag is polled.
            TeacherProgram.Until(() => Console.WmsTeacherLoaded, "the teacher program");
        }

        [Fact]
        public void ConnectSynchronizesAndRaisesConnected()
        {
            var connected = new ManualResetEventSlim();
            EventHandler handler = (s, e) => connected.Set();
            Console.Singleton.Connected += handler;
            try
            {
                // A second pipe in the process leaves the pipe name as it is.
                new Pipe(1000).Dispose();
                TeacherProgram.Connect();
                // Wait returns false after 5000 ms, turning a missing event into a failed assert
                // rather than a hang.
                Assert.True(connected.Wait(5000));
                Assert.True(Console.Singleton.CommandPipe.IsConnected);
            }
            finally
            {
                Console.Singleton.Connected -= handler;
            }
        }

        [Fact]
        public void ConnectFailsWithoutATeacherProgramAndOnAWrongEcho()
        {
            TeacherProgram.Stop();
            int timeout = Console.DefaultConnectTimeout;
            // Shortened so the expected timeouts come after 500 ms; the value is static, hence the
            // restore in finally.
            Console.DefaultConnectTimeout = 500;
            try
            {
                // With no teacher program running, nothing serves the pipe name and the connect
                // times out.
                Assert.Throws<TimeoutException>(() => Console.Singleton.ConnectCommandPipe());
                using (new FakeTeacher(0x12345678))
                {
                    // A reply to the sync with an echo other than the one accepted by the last
                    // block makes the connect fail, and the pipe is left unconnected.
                    Assert.Throws<SynchronizationException>(() => Console.Singleton.ConnectCommandPipe());
                }
                Assert.False(Console.Singleton.CommandPipe.IsConnected);

                // A sync that timed out leaves nothing behind that stops the next connect.
                using (new FakeTeacher(null))
                {
                    Assert.Throws<TimeoutException>(() => Console.Singleton.ConnectCommandPipe());
                }
                using (new FakeTeacher(0xEBEBEBEB))
                {
                    Console.Singleton.ConnectCommandPipe();
                    Assert.True(Console.Singleton.CommandPipe.IsConnected);
                }
            }
            finally
            {
                Console.DefaultConnectTimeout = timeout;
            }
        }

        [Fact]
        public void AKeepAliveGoesOutAfterTwoSecondsWithoutAWrite()
        {
            // FakeTeacher's server allows one instance, so the teacher program must be gone before
            // it can take the pipe name.
            TeacherProgram.Stop();
            using (var peer = new FakeTeacher(0xEBEBEBEB))
            {
                Console.Singleton.ConnectCommandPipe();
                // FakeTeacher records request codes in the order it reads them, so the first entry
                // must be the sync; the keep-alive is awaited for up to 5000 ms.
                TeacherProgram.Until(() => { lock (peer.Requests) return peer.Requests.Contains((uint)CommandBusCommand.KeepAlive); }, "a keep-alive", 5000);
                lock (peer.Requests)
                {
                    Assert.Equal((uint)CommandBusCommand.Synchronize, peer.Requests[0]);
                }
                // Closing from the console side ends FakeTeacher's read loop with a short read
                // before the server is disposed.
                Console.Singleton.CloseCommandPipe();
            }
        }

        [Fact]
        public void CloseOrTheTeacherGoingAwayClearsTheConsole()
        {
            // A semaphore rather than an event, because Disconnected is expected twice here and
            // each Wait consumes one release.
            var disconnected = new SemaphoreSlim(0);
            EventHandler handler = (s, e) => disconnected.Release();
            Console.Singleton.Disconnected += handler;
            try
            {
                TeacherProgram.Connect();
                Assert.Equal("Administer", Console.Singleton.GetString(StringTableKey.PopupAdminister));
                Console.Singleton.CloseCommandPipe();
                Assert.True(disconnected.Wait(5000));
                Assert.Empty(TeacherProgram.Students());
                Assert.False(Console.Singleton.IsMenuItemEnabled(WmsApiCommand.IdmBlankScreen));
                // After the disconnect the key no longer resolves and yields the missing marker,
                // while PopupMonitor in a later test comes from the local table.
                Assert.Equal("<Missing>", Console.Singleton.GetString(StringTableKey.PopupAdminister));

                // The next write after the teacher program is gone finds it out.
                TeacherProgram.Connect();
                TeacherProgram.Stop();
                // No close is called this time; Stop kills the process and the console notices it
                // only on a later write, hence the longer wait.
                Assert.True(disconnected.Wait(10000));
                Assert.False(Console.Singleton.CommandPipe.IsConnected);
                Assert.Empty(TeacherProgram.Students());
            }
            finally
            {
                Console.Singleton.Disconnected -= handler;
            }
        }

        [Fact]
        public void CommandsActOnTheGivenStudentsOrOnTheTeachersSelection()
        {
            TeacherProgram.Connect();
            List<Student> students = TeacherProgram.Students();
            // Unblanking all four first makes the states known before the first two (Ann Lee, Ben
            // Park) are blanked, giving true, true, false, false.
            new UnblankScreenTask().Execute(students);
            new BlankScreenTask().Execute(students.Take(2).ToList());
            ExpectMessage("Blank Screen: Ann Lee, Ben Park");
            Assert.Equal(new[] { true, true, false, false }, students.Select(s => s.IsBlanked));

            new SelectStudentsTask().Execute(new List<Student> { TeacherProgram.Named("Cara Diaz") });
            // A null list acts on the teacher's selection, here the one student picked on the line
            // above.
            new UnblankScreenTask().Execute(null);
            ExpectMessage("Unblank Screen: Cara Diaz");
            new EnableTeacherMicRCTask().Execute(null);
            ExpectMessage("Teacher Microphone: Cara Diaz");
            // Returns every student to unblanked, the state set up at the start of the test.
            new UnblankScreenTask().Execute(students);
        }

        [Fact]
        public void SelectionTasksSetTheTeachersSelection()
        {
            TeacherProgram.Connect();
            Assert.True(new SelectAllStudentsTask().CanExecute(null));
            new SelectStudentsTask().Execute(new List<Student> { TeacherProgram.Named("Ben Park") });
            new MuteSpeakersTask().Execute(null);
            ExpectMessage("Mute Speakers: Ben Park");
            new SelectAllStudentsTask().Execute(null);
            new UnmuteSpeakersTask().Execute(null);
            ExpectMessage("Unmute Speakers: Ann Lee, Ben Park, Cara Diaz, Dev Shah");
            new DeselectAllStudentsTask().Execute(null);
            new UnmuteSpeakersTask().Execute(null);
            // With nobody selected, a null list reaches no students and the message says so.
            ExpectMessage("Unmute Speakers: no students");
        }

        [Fact]
        public void WindowMessagesAndHandlesReachTheTeacherProgram()
        {
            TeacherProgram.Connect();
            new SetParentWindowTask().Execute(null);
            new SetRemoteDisplayWindowTask().Execute((IntPtr)0x2a00005);
            new SetVisibilityTask().Execute(true);
            // The high word is 362 and the low word 1020 (WM_SIZE reads width from the low word,
            // height from the high word): 362 × 65536 + 1020 = 23725052.
            new ResizeWindowTask().Execute(new MessageTaskArgs { Lparam = (362u << 16) | 1020u });
            new SendMessageTask(WmsApiMessage.WM_SIZE).Execute(new MessageTaskArgs { Lparam = (362u << 16) | 1020u });
            // The raw pipe call is checked alongside the tasks and returns 0 here.
            Assert.Equal(0u, Console.Singleton.CommandPipe.SendMessage((uint)WmsApiMessage.WM_SIZE, 0, 0, -1));
            // The framing held: a command after them is still understood.
            new ClearDesktopTask().Execute(new List<Student> { TeacherProgram.Named("Ann Lee") });
            ExpectMessage("Clear Desktop: Ann Lee");
            // SetVisibilityTask needs a bool argument; null is refused with
            // InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => new SetVisibilityTask().Execute(null));
        }

        [Fact]
        public void StudentsArriveChangeAndLeave()
        {
            var changes = new List<StudentListChangedEventArgs>();
            StudentListChangedResponseEventHandler handler = (s, e) => { lock (changes) changes.Add(e); };
            Console.Singleton.CommandPipe.ResponseManager.StudentListChanged += handler;
            try
            {
                TeacherProgram.Connect();
                // The handler is added before the connect, and the pipe starts closed, so exactly
                // four Added changes arrive, one per student in the class.
                TeacherProgram.Until(() => { lock (changes) return changes.Count == 4; }, "four students added");
                Student dev = TeacherProgram.Named("Dev Shah");
                // The lookup returns the very instance held in the console's list, not an equal
                // copy.
                Assert.Same(dev, Console.Singleton.FindStudentByAddressAndPort(dev.Address, dev.TcpPort, dev.MachineName));
                // The Id joins the student's address and TCP port with a colon.
                Assert.Equal("127.0.1.14:5014", dev.Id);
                Assert.Equal(2u, dev.Channel);
                // The thumbnail comes in a frame of its own, after the student's.
                TeacherProgram.Until(() => dev.Thumbnail != null, "Dev's thumbnail");
                Assert.Equal(256, dev.Thumbnail.Width);
                Assert.Equal(16, dev.StateIconImage.Width);

                new RemoveStudentsFromClassTask().Execute(new List<Student> { dev });
                TeacherProgram.Until(() => { lock (changes) return changes.Count == 5; }, "a student removed");
                Assert.Equal(StudentListChange.Removed, changes[4].Change);
                // Once removed, the student can no longer be found by address and port.
                Assert.Null(Console.Singleton.FindStudentByAddressAndPort(dev.Address, dev.TcpPort));
                // The removed student can still be brought back; doing so yields a sixth change,
                // Added, carrying the same name.
                Assert.True(new AddSelectedStudentBackIntoClassTask().CanExecute(null));

                new AddSelectedStudentBackIntoClassTask().Execute(null);
                TeacherProgram.Until(() => { lock (changes) return changes.Count == 6; }, "the student back");
                Assert.Equal(StudentListChange.Added, changes[5].Change);
                Assert.Equal("Dev Shah", changes[5].Student.StudentName);
            }
            finally
            {
                Console.Singleton.CommandPipe.ResponseManager.StudentListChanged -= handler;
            }
        }

        [Fact]
        public void MenuStatesFollowTheTeacherProgram()
        {
            TeacherProgram.Connect();
            // Menu states arrive after the connect, so the first one is polled before any
            // CanExecute is trusted.
            TeacherProgram.Until(() => Console.Singleton.IsMenuItemEnabled(WmsApiCommand.IdmBlankScreen), "the menu states");
            Assert.True(new BlankScreenTask().CanExecute(null));
            Assert.False(new StopShowingTeacherScreenTask().CanExecute(null));

            new ShowTeacherScreenFullScreenTask().Execute(null);
            // Read straight after Execute, without polling.
            Assert.True(new StopShowingTeacherScreenTask().CanExecute(null));
            new StopShowingTeacherScreenTask().Execute(null);
            Assert.False(new StopShowingTeacherScreenTask().CanExecute(null));

            new ChangeToLargeThumbnailsViewTask().Execute(null);
            // Fresh task instances report Checked, so the view state is not held in a task object;
            // the two views exclude each other.
            Assert.True(new ChangeToLargeThumbnailsViewTask().Checked);
            Assert.False(new ChangeToDetailsViewTask().Checked);
            new ChangeToDetailsViewTask().Execute(null);
            Assert.True(new ChangeToDetailsViewTask().Checked);
            Assert.False(new ChangeToLargeThumbnailsViewTask().Checked);
        }

        [Fact]
        public void ConsoleStatusFollowsTheTeacherProgram()
        {
            var changed = new List<string>();
            System.ComponentModel.PropertyChangedEventHandler handler = (s, e) => { lock (changed) changed.Add(e.PropertyName); };
            Console.Singleton.PropertyChanged += handler;
            try
            {
                TeacherProgram.Connect();
                new ViewStudentScreenTask().Execute(new List<Student> { TeacherProgram.Named("Ann Lee") });
                TeacherProgram.Until(() => Console.Singleton.State == ConsoleState.Peeking, "viewing a student");
                new StopViewingStudentScreenTask().Execute(null);
                TeacherProgram.Until(() => Console.Singleton.State == ConsoleState.Active, "back to the main state");

                new RefreshViewTask().Execute(null);
                // At least two IsRefreshingStudentList changes are awaited, one as the refresh
                // starts and one as it ends, after which the flag reads false.
                TeacherProgram.Until(() => { lock (changed) return changed.Count(p => p == "IsRefreshingStudentList") >= 2; }, "the refresh to start and end");
                Assert.False(Console.Singleton.IsRefreshingStudentList);
            }
            finally
            {
                Console.Singleton.PropertyChanged -= handler;
            }
        }

        [Fact]
        public void StatusMessagesArrive()
        {
            TeacherProgram.Connect();
            // Sent with the class count once the four students are in.
            ExpectMessage("Teacher program ready: 4 students in class");
            new SendStudentAMessageTask().Execute(new List<Student> { TeacherProgram.Named("Dev Shah") });
            ExpectMessage("Send Student a Message: Dev Shah");
        }

        [Fact]
        public void StringsComeFromTheTeacherProgramThenTheLocalTable()
        {
            TeacherProgram.Connect();
            string tooltip = Console.Singleton.GetString(StringTableKey.ThumbTooltip1);
            Assert.Equal("{0} is on channel {1}", tooltip);
            // A second lookup returns the same string instance.
            Assert.Same(tooltip, Console.Singleton.GetString(StringTableKey.ThumbTooltip1));
            Assert.Equal("Updating {0}{1}", Console.Singleton.GetString(StringTableKey.ThumbnailUpdating));
            // The tab separates the menu text from its shortcut.
            Assert.Equal("Select All\tCtrl+A", Console.Singleton.GetString(StringTableKey.MenuSelectAll));
            // Not served by the teacher program: the local table answers.
            Assert.Equal("Monitor", Console.Singleton.GetString(StringTableKey.PopupMonitor));
        }

        [Fact]
        public void RemoteAssistanceAndShowStudentRequestsAreAnswered()
        {
            TeacherProgram.Connect();
            new SelectStudentsTask().Execute(new List<Student> { TeacherProgram.Named("Cara Diaz") });
            // Both requests act on the teacher's selection (Cara Diaz) and return 0.
            Assert.Equal(0u, Console.Singleton.CommandPipe.StartRemoteAssistance(-1));
            ExpectMessage("StartRemoteAssistance: Cara Diaz");
            Assert.Equal(0u, Console.Singleton.CommandPipe.StartShowStudentToStudents(-1));
            ExpectMessage("StartShowStudentToStudents: Cara Diaz");
        }
    }
}
