using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.Net;
using System.Threading;
using IxlaZa.InteropServices;
using IxlaZa.Wms.Teacher.CommandBus;
using System.Drawing;
using System.Resources;
using System.Reflection;
using System.IO;
using Microsoft.SharedComputing.Utils;
using Microsoft.WindowsServerSolutions.MultipointServer.AdminUI.Library;
using EventLog = Microsoft.SharedComputing.Utils.EventLog;

namespace IxlaZa.Wms.Teacher
{
    /// <summary>
    /// Represents a remote TeacherConsole process that can be run in 
    /// kiosk mode.
    /// </summary>
    public sealed class Console : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// The Windows class for the Teacher Console window
        /// </summary>
        static String TeacherClassName = "LS_TeacherWindow";

        /// <summary>
        /// Fallback class name, searched only when no window of TeacherClassName exists.
        /// </summary>
        static String Teacher7ClassName = "LSK_MainTeacherWindowClass";

        /// <summary>
        /// The Windows message to make the console visible
        /// </summary>
        static uint WM_IXLAZA_SETVISIBLE = NativeMethods.WM_USER + 135;

        /// <summary>
        /// The default timeout of a command. A timeout of -1 means no timeout.
        /// </summary>
        public static int DefaultCommandTimeout = -1;


        /// <summary>
        /// The default timeout to connect to the server. A timeout of -1 means no timeout.
        /// </summary>
        public static int DefaultConnectTimeout = 4000;

        /// <summary>
        /// This is the channel for demo.
        /// </summary>
        public static int DemoChannel = 16383;

        /// <summary>
        /// The general logging category
        /// </summary>
        internal const int LogCategoryGeneral = -2147418112;

        /// <summary>
        /// The singleton instance of this class
        /// </summary>
        static Console singleton = null;

        /// <summary>
        /// Represents the Teacher Console window
        /// </summary>
        static IntPtr teacherWindow = IntPtr.Zero;

        #region Construction/destruction

        /// <summary>
        /// Starts with empty caches and a pipe with no command timeout. The pipe's connect,
        /// disconnect and console-status events are routed to this instance until Dispose detaches
        /// them.
        /// </summary>
        public Console()
        {
            // Make some collections
            this.Students = new List<Student>();
            this.RemoteStringTable = new Dictionary<StringTableKey, string>();

            // Make a one-thread-only semaphore
            this.CommandPipeSemaphore = new Semaphore(1, 1);

            // Make a command pipe
            this.CommandPipe = new IxlaZa.Wms.Teacher.CommandBus.Pipe(Console.DefaultCommandTimeout);
            this.MenuItemStates = new Dictionary<uint, IxlaZa.Wms.Teacher.CommandBus.MenuItem>();
            this.CommandPipe.Connected += new System.EventHandler(CommandPipe_Connected);
            this.CommandPipe.Disconnected += new System.EventHandler(CommandPipe_Disconnected);
            // Status updates drive State, the refresh and selection flags, and the machine-name
            // rule used by FindStudentByAddressAndPort.
            this.CommandPipe.ResponseManager.UpdateConsole += new UpdateConsoleStatusResponseEventHandler(CommandPipe_OnUpdateConsoleResponse);
        }

        /// <summary>
        /// Closes and releases the command pipe
        /// </summary>
        public void Dispose()
        {
            // Close down the command pipe
            this.CommandPipe.ResponseManager.UpdateConsole -= new UpdateConsoleStatusResponseEventHandler(CommandPipe_OnUpdateConsoleResponse);
            // Removing with a new delegate works because delegates compare equal by target and
            // method, so the handlers added in the constructor are the ones detached.
            this.CommandPipe.Disconnected -= new System.EventHandler(CommandPipe_Disconnected);
            this.CommandPipe.Connected -= new System.EventHandler(CommandPipe_Connected);
            this.CloseCommandPipe();
            this.CommandPipe.Dispose();

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Gets the singleton instance of this class
        /// </summary>
        public static Console Singleton
        {
            get
            {
                // Created lazily on first read, and reused after that.
                if (singleton == null)
                {
                    singleton = new Console();
                }

                return singleton;
            }
        }

        #endregion

        #region Command pipe stuff
        
        /// <summary>
        /// Protects simultaneous creation and destruction of command pipes
        /// </summary>
        public Semaphore CommandPipeSemaphore { get; set; }

        /// <summary>
        /// A pipe through which commands may be sent to the console's controller.
        /// </summary>
        public IxlaZa.Wms.Teacher.CommandBus.Pipe CommandPipe { get; private set; }

        /// <summary>
        /// The known menu item states, by menu identifier
        /// </summary>
        private Dictionary<uint, IxlaZa.Wms.Teacher.CommandBus.MenuItem> MenuItemStates { get; set; }

        /// <summary>
        /// Creates the command pipe if it doesn't already exist
        /// </summary>
        public void ConnectCommandPipe()
        {
            // Do we have to create?
            if (this.CommandPipe.IsConnected)
            {
                // An already connected pipe returns here without touching the semaphore.
                return;
            }

            // Bail out if we can't lock the semaphore
            if (!this.CommandPipeSemaphore.WaitOne(0))
            {
                // This wait does not block. If another thread is connecting or closing, the call
                // returns at once without connecting, and the caller gets no sign of it.
                return;
            }

            // Connect
            try
            {
                // Waits up to DefaultConnectTimeout milliseconds, which is 4000 unless changed.
                this.CommandPipe.Connect(DefaultConnectTimeout);
            }
            finally
            {
                // Release
                this.CommandPipeSemaphore.Release();
            }
        }

        /// <summary>
        /// Closes the command pipe if it was created
        /// </summary>
        public void CloseCommandPipe()
        {
            // Do we have to do anything?
            if (!this.CommandPipe.IsConnected)
            {
                return;
            }

            // Bail out if we can't lock the semaphore
            if (!this.CommandPipeSemaphore.WaitOne(0))
            {
                // The same non-blocking rule applies here: a concurrent connect or close makes
                // this call return with the pipe still open.
                return;
            }

            // Disconnect
            try
            {
                this.CommandPipe.Disconnect();
            }
            finally
            {
                // Release the lock now that we're done
                this.CommandPipeSemaphore.Release();
            }
        }

        /// <summary>
        /// Clears the teacher data when the command pipe is disconnected
        /// </summary>
        private void CommandPipe_Disconnected(object sender, System.EventArgs e)
        {
            // Empty the teacher data if we aren't shutting down
            if (!ShutdownManager.Singleton.IsShuttingDown)
            {
                // During shutdown nothing is cleared and Disconnected is not raised, so
                // subscribers see no event.
                lock (this.Students)
                {
                    this.Students.Clear();
                }
                // Emptying the string cache makes GetString ask the remote side again, or re-read
                // the local resources, after the next connect.
                this.RemoteStringTable.Clear();

                // Clear out the menu states
                foreach (IxlaZa.Wms.Teacher.CommandBus.MenuItem item in this.MenuItemStates.Values)
                {
                    // Entries stay in the table and only their State is overwritten, so the menu
                    // ids remain known.
                    item.State = 3;
                }

                if (Disconnected != null)
                {
                    Disconnected(this, e);
                }
            }
        }

        /// <summary>
        /// Runs when the controller is connected
        /// </summary>
        private void CommandPipe_Connected(object sender, System.EventArgs e)
        {
            if (Connected != null)
            {
                Connected(this, e);
            }
        }

        /// <summary>
        /// Is raised when a the command pipe is connected
        /// </summary>
        public event EventHandler Connected;

        /// <summary>
        /// Is raised when a the command pipe is disconnected
        /// </summary>
        public event EventHandler Disconnected;

        /// <summary>
        /// Updates the menu states from an array
        /// </summary>
        /// <param name="menuItems">The updated menu states</param>
        public void UpdateMenus(IList< IxlaZa.Wms.Teacher.CommandBus.MenuItem> menuItems)
        {
            foreach (IxlaZa.Wms.Teacher.CommandBus.MenuItem menuItem in menuItems)
            {
                // A later entry with the same Id replaces an earlier one. Ids missing from the
                // list keep their previous state.
                this.MenuItemStates[menuItem.Id] = menuItem;
            }
        }

        /// <summary>
        /// Is a menu item enabled?
        /// </summary>
        /// <param name="command">Menu identifier</param>
        [System.CLSCompliant(false)]
        public bool IsMenuItemEnabled(WmsApiCommand command )
        {
            // An id never reported through UpdateMenus reads as disabled.
            return MenuItemStates != null && MenuItemStates.ContainsKey((uint)command) && MenuItemStates[(uint)command].Enabled;
        }

        /// <summary>
        /// Is a menu item checked?
        /// </summary>
        /// <param name="command">Menu identifier</param>
        [System.CLSCompliant(false)]
        public bool IsMenuItemChecked(WmsApiCommand command)
        {
            // An id never reported through UpdateMenus reads as unchecked.
            return MenuItemStates != null && MenuItemStates.ContainsKey((uint)command) && MenuItemStates[(uint)command].Checked;
        }

        #endregion

        #region Property changed

        /// <summary>
        /// The PropertyChanged event
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised when a bound property changes
        /// </summary>
        private void OnPropertyChanged(string property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }

        #endregion

        #region Static methods

        /// <summary>
        /// Returns an Icon to support this control.
        /// </summary>
        public static Icon Icon
        {
            get
            {
                Assembly asm = Assembly.GetAssembly(typeof(Console));
                // The name must match the embedded resource's full manifest name exactly, or
                // GetManifestResourceStream returns null.
                Stream stm = asm.GetManifestResourceStream("IxlaZa.Wms.Resources.Teacher.ico");
                Icon icon = new Icon(stm);
                stm.Dispose();
                return icon;
            }
        }

        /// <summary>
        /// Determines whether the Teacher Console window exists
        /// </summary>
        /// <returns>bool value indicating whether or not the teacher console exists</returns>
        public static bool Exists()
        {
            // Writes an Informational event on every call.
            EventLog.EventWrite(EventLevel.Informational, LogCategoryGeneral, String.Format(System.Globalization.CultureInfo.InvariantCulture, "IxlaZa.Wms.Plugin.TeacherConsole.Exists => {0}", (TeacherWindow != IntPtr.Zero).ToString()));
            return (TeacherWindow != IntPtr.Zero);
        }

        /// <summary>
        /// Gets the Teacher Console window, or null if the window does not exist
        /// </summary>
        static IntPtr TeacherWindow
        {
            get
            {
                // Note: no need to synchronize; no one should manage windows from
                // any other thread.
                if (teacherWindow == IntPtr.Zero)
                {
                    // Only a non-zero handle is cached. While no window exists, each read searches
                    // again. Once a window is found, its handle is reused for the life of the
                    // process.
                    teacherWindow = NativeMethods.FindWindow(TeacherClassName, null);
                    if (teacherWindow == IntPtr.Zero)
                    {
                        teacherWindow = NativeMethods.FindWindow(Teacher7ClassName, null);
                    }
                }

                return teacherWindow;
            }
        }

        /// <summary>
        /// Gets the folder for 32-bit programs
        /// </summary>
        static string ProgramFilesX86()
        {
            // A 64-bit process sees the 64-bit folder in ProgramFiles, and so does a 32-bit one
            // under WOW64, which sets PROCESSOR_ARCHITEW6432. For both, the 32-bit folder comes
            // from ProgramFiles(x86).
            if (IntPtr.Size == 8 || !String.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432")))
            {
                return Environment.GetEnvironmentVariable("ProgramFiles(x86)");
            }

            return Environment.GetEnvironmentVariable("ProgramFiles");
        }

        /// <summary>
        /// The description of this assembly, or an empty string
        /// </summary>
        public static string ProductDescription
        {
            get
            {
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false);
                if (attributes.Length == 0)
                {
                    return "";
                }

                return ((AssemblyDescriptionAttribute)attributes[0]).Description;
            }
        }

        /// <summary>
        /// The product name of this assembly, or an empty string
        /// </summary>
        public static string ProductName
        {
            get
            {
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyProductAttribute), false);
                if (attributes.Length == 0)
                {
                    return "";
                }

                return ((AssemblyProductAttribute)attributes[0]).Product;
            }
        }

        /// <summary>
        /// The full path of the teacher application, next to this assembly
        /// </summary>
        public static string WmsTeacherPath
        {
            get
            {
                string location = Assembly.GetAssembly(typeof(Console)).Location;
                string[] parts = location.Split(new char[] { '\\' });
                StringBuilder path = new StringBuilder();
                // The count stops before the last part, which drops the assembly's own file name.
                for (int index = 0, count = parts.Length - 1; index < count; index++)
                {
                    // This matches whole segments only, so a "Program Files (x86)" segment does
                    // not match and is kept as is.
                    if (String.Compare(parts[index], "program files", StringComparison.CurrentCultureIgnoreCase) == 0)
                    {
                        // The folder variable holds the whole path, drive included
                        path.Length = 0;
                        // Example: "C:\Program Files\A\B.dll" in a 64-bit process, with
                        // ProgramFiles(x86) set to "C:\Program Files (x86)", yields "C:\Program
                        // Files (x86)\A\WmsTeacher.exe".
                        path.Append(ProgramFilesX86());
                    }
                    else
                    {
                        path.Append(parts[index]);
                    }
                    path.Append('\\');
                }
                path.Append("WmsTeacher.exe");
                return path.ToString();
            }
        }

        /// <summary>
        /// Is the teacher application running in the current session?
        /// </summary>
        public static bool WmsTeacherLoaded
        {
            get
            {
                foreach (Process process in Process.GetProcesses())
                {
                    // This is a substring match, so any process whose name contains WMSTEACHER
                    // counts. Processes in other sessions on the shared server are ignored.
                    try
                    {
                        if (process.ProcessName.ToUpper().Contains("WMSTEACHER") && process.SessionId == Process.GetCurrentProcess().SessionId)
                        {
                            return true;
                        }
                    }
                    catch (InvalidOperationException)
                    {
                        // The process ended after the list was taken, so it is not running.
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Starts the teacher application
        /// </summary>
        /// <returns>false if it could not be started</returns>
        public static bool LoadWmsTeacher()
        {
            try
            {
                // Returning true only means Process.Start did not throw, not that the application
                // has finished starting.
                Process.Start(WmsTeacherPath);
            }
            catch (Exception)
            {
                // Every failure, including a missing file, is reported as false with no detail.
                return false;
            }

            return true;
        }
        #endregion

        private bool refreshingStudentList;
        private bool selectionChanged;
        private ConsoleState state;

        /// <summary>
        /// Is the state of the local UI valid? Correlates to when local state is imparted by events from the remote side.
        /// </summary>
        public bool IsRefreshingStudentList
        {
            get { return refreshingStudentList; } 
            set 
            {
                // Notifies only on a real change.
                if (refreshingStudentList != value)
                {
                    refreshingStudentList = value;
                    this.OnPropertyChanged("IsRefreshingStudentList");
                }
            }
        }

        /// <summary>
        /// Is the state of the local UI valid? Correlates to when local state is imparted by events from the remote side.
        /// </summary>
        public bool HasSelectedChanged
        {
            get { return selectionChanged; }
            set
            {
                if (selectionChanged != value)
                {
                    selectionChanged = value;
                    this.OnPropertyChanged("HasSelectedChanged");
                }
            }
        }

        private bool MachineNamesUnique = true;

        private void CommandPipe_OnUpdateConsoleResponse(object sender, UpdateConsoleStatusResponseEventArgs e)
        {
            // An undefined value throws before any field is updated, so the refresh, selection and
            // machine-name flags keep their previous values.
            if (Enum.IsDefined(typeof(ConsoleState), e.TeacherState))
            {
                this.State = (ConsoleState)Enum.ToObject(typeof(ConsoleState), e.TeacherState);
            }
            else
            {
                throw new InvalidCastException("Invalid state send to CommandPipe_OnUpdateConsoleResponse");
            }

            this.IsRefreshingStudentList = e.RefreshingStudentList;
            this.HasSelectedChanged = e.SelectionChanged;
            // Decides whether FindStudentByAddressAndPort may also match on machine name.
            this.MachineNamesUnique = e.MachineNamesUnique;
        }

        /// <summary>
        /// The state of the Teacher Console
        /// </summary>
        [System.CLSCompliant(false)]
        public ConsoleState State
        {
            get { return this.state; }
            set 
            {
                // There is no equality check, so every status update raises State even when the
                // value is unchanged.
                this.state = value;
                this.OnPropertyChanged("State");
            }
        }

        /// <summary>
        /// Copies student data from the Teacher UI
        /// </summary>
        /// <param name="list">The out collection</param>
        public void CopyStudentsToList(IList<Student> list)
        {
            // Copies references under the lock, so callers can enumerate the result without
            // holding it. The Student objects themselves are shared, not cloned.
            lock (Students)
            {
                list.Clear();
                foreach (Student student in Students)
                {
                    list.Add(student);
                }
            }
        }

        /// <summary>
        /// Finds a student by address and port
        /// </summary>
        /// <param name="address">Address of client</param>
        /// <param name="tcpPort">Port of client</param>
        /// <returns>Student object at that address, or null</returns>
        [System.CLSCompliant(false)]
        public Student FindStudentByAddressAndPort(uint address, uint tcpPort, string machineName = "")
        {
            lock (Students)
            {
                foreach (Student student in Students)
                {
                    // Students are checked in list order and the first match is returned. A port
                    // match always counts. When machine names are unique, a student at the same
                    // address with the given machine name is also returned, even though its port
                    // differs.
                    if ( student.Address == address)
                    {
                        if ( student.TcpPort == tcpPort)
                            return student;
                        if (MachineNamesUnique)
                        {
                            if ( student.MachineName == machineName)
                                return student;
                        }
                    }
                        
                }
            }
            return null;
        }

        /// <summary>
        /// A list of students as we know them
        /// </summary>
        private List<Student> Students { get; set; }

        /// <summary>
        /// Removes a student from the student list
        /// </summary>
        /// <param name="student">The student to remove</param>
        public void RemoveStudent(Student student)
        {
            if (student == null)
            {
                throw new InvalidOperationException("student cannot be null");
            }

            // Remove it
            lock (this.Students)
            {
                // List.Remove uses Student.Equals, so it removes the first entry with the same
                // address and port, even if that entry is a different instance. Nothing happens if
                // none matches.
                this.Students.Remove(student);
            }
        }

        /// <summary>
        /// Adds a student to the student list
        /// </summary>
        /// <param name="student">The student to add</param>
        public void AddStudent(Student student)
        {
            if (student == null)
            {
                throw new InvalidOperationException("student cannot be null");
            }

            // Add it
            lock (this.Students)
            {
                // There is no duplicate check, so the same address and port can be added twice.
                Students.Add(student);
            }
        }

        /// <summary>
        /// Reads a console string from the remote side
        /// </summary>
        /// <param name="key">The key for the string</param>
        /// <returns>The matching string</returns>
        public string GetString(StringTableKey key)
        {
            // Do we already have the value cached?
            if (RemoteStringTable.ContainsKey(key))
            {
                // A cached value wins even after the pipe connects, so a local fallback stays in
                // use until a disconnect clears the table.
                return RemoteStringTable[key];
            }

            // Ask the remote side for the string
            if (this.CommandPipe.IsConnected)
            {
                string rawString = this.CommandPipe.GetResource(IxlaZa.Wms.Teacher.CommandBus.WmsApiResourceType.String, (uint)key, Console.DefaultCommandTimeout) as string;
                if (rawString != null)
                {
                    // The string has format markers, e.g., %s, that must be converted to .NET ordinals, e.g., {0}
                    StringBuilder sb = new StringBuilder();

                    int formatMarkers = 0;
                    for (int index = 0; index < rawString.Length; )
                    {
                        char c = rawString[index];
                        if (c == '%')
                        {
                            sb.Append('{');
                            sb.Append(formatMarkers.ToString());
                            sb.Append('}');
                            ++formatMarkers;

                            // Each '%' and the character after it become one ordinal. Example: "Hi
                            // %s, %d left" becomes "Hi {0}, {1} left"; a '%' at the end becomes one
                            // alone.
                            index += 2;
                        }
                        else
                        {
                            sb.Append(c);
                            ++index;
                        }
                    }
                    rawString = sb.ToString();

                    // Only the converted form is cached, so later reads return it without
                    // converting again.
                    RemoteStringTable[key] = rawString;
                    return rawString;
                }
            }

            // Failing that, look in the local resource file
            string local = Enum.GetName(typeof(StringTableKey), key);
            string localValue = this.ResourceManager.GetString(local, System.Globalization.CultureInfo.CurrentCulture);
            if (String.IsNullOrEmpty(localValue))
            {
                // The placeholder is cached as well, so the lookup is not retried until the table
                // is cleared.
                localValue = "<Missing>";
                EventLog.EventWrite(EventLevel.Informational, LogCategoryGeneral, String.Format(System.Globalization.CultureInfo.CurrentCulture, "GetString returned null for key {0}", local));
            }
            RemoteStringTable[key] = localValue;
            return localValue;
        }

        /// <summary>
        /// A table of strings as we know them
        /// </summary>
        private Dictionary<StringTableKey,string> RemoteStringTable { get; set; }

        /// <summary>
        /// The resource manager
        /// </summary>
        private ResourceManager ResourceManager = new ResourceManager("IxlaZa.Wms.Resources", Assembly.GetExecutingAssembly());

        /// <summary>
        /// Is raised when the string table has changed
        /// </summary>
        public event EventHandler StringTableChanged;

        /// <summary>
        /// Raises the StringTableChanged event
        /// </summary>
        public void OnStringTableChanged()
        {
            if (StringTableChanged != null)
            {
                StringTableChanged(this, new System.EventArgs());
            }
        }

        /// <summary>
        /// Retrives the (fully-qualified, lower-case) host name of the current machine.
        /// </summary>
        public string LocalComputerName
        {
            get
            {
                // Why not Environment.MachineName? Because that always returns only
                // the part of the name before the first dot, whereas we often need the
                // entire, fully qualified, lower-case machine name.
                try
                {
                    return Dns.GetHostEntry(Environment.MachineName).HostName.ToLowerInvariant();
                }
                // Note that GetHostEntry can throw an exception if Dns is not available.
                catch
                {
                    return Environment.MachineName.ToLowerInvariant();
                }
            }
        }

        /// <summary>
        /// uint.MaxValue means no session is set, and the getter then falls back to the current
        /// process's session.
        /// </summary>
        uint sessionId = uint.MaxValue;

        /// <summary>
        /// Gets the Windows session ID for the process.
        /// </summary>
        [System.CLSCompliant(false)]
        public uint SessionId
        {
            get 
            {
                if (sessionId != uint.MaxValue)
                {
                    return sessionId;
                }

                return (uint)Process.GetCurrentProcess().SessionId;
            }
        }

        RailMode railMode;
        /// <summary>
        /// Gets whether we are running on a Remote Application Server.
        /// presumes this process is not a leader process
        /// </summary>
        public bool IsRailMode
        {
            get 
            {
                // While no status exists, the mode stays unresolved, reads as false and is looked
                // up again on the next call. Once resolved, it is never re-read.
                if (railMode == RailMode.Unknown)
                {
                    WmsStatus status = WmsStatusManager.Singleton.GetExistingStatusBySessionId(this.LocalComputerName, this.SessionId);
                    if (status != null)
                    {
                        railMode = status.IsRail ? RailMode.RailMode : RailMode.NormalMode;
                    }
                }
                return railMode == RailMode.RailMode; 
            }
        }
    }
}
