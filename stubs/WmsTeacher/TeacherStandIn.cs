// Stand-in for the teacher program (WmsTeacher.exe), a host program we do not have: the real one
// commands the student machines. This one plays it on this machine, plainly: it serves the command
// pipe to one client at a time, holds the class read from class.txt and the string table read
// from strings.txt, computes every answer from what it is asked, and prints one line per request.
// The native launcher (launcher.c, built as WmsTeacher.exe) runs it, so that the process carries
// the teacher program's name.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using IxlaZa.Wms.Teacher;
using IxlaZa.Wms.Teacher.CommandBus;

namespace WmsTeacherStandIn
{
    /// <summary>
    /// An image placed after a frame's fixed fields; the field holds its start, and also its length
    /// where WithLength is set.
    /// </summary>
    public class EncodedImage
    {
        public byte[] Data;
        public bool WithLength;
    }

    /// <summary>
    /// A response frame: code, id and total length, then the fields from offset 12 (uint, string,
    /// EncodedImage, or byte[] written in place), then the NUL-terminated strings and the images
    /// the fields point at.
    /// </summary>
    public class Frame
    {
        readonly uint code;
        readonly uint id;
        readonly List<object> fields = new List<object>();

        public Frame(uint code, uint id)
        {
            this.code = code;
            this.id = id;
        }

        public Frame Add(params object[] values)
        {
            fields.AddRange(values);
            return this;
        }

        public byte[] ToArray()
        {
            int fixedLength = 12 + fields.Sum(f => f is byte[] ? ((byte[])f).Length : (f as EncodedImage) != null && ((EncodedImage)f).WithLength ? 8 : 4);
            var body = new List<byte>();
            var tail = new List<byte>();
            foreach (object field in fields)
            {
                if (field is string)
                {
                    string text = (string)field;
                    body.AddRange(BitConverter.GetBytes(text.Length == 0 ? 0u : (uint)(fixedLength + tail.Count)));
                    tail.AddRange(Encoding.UTF8.GetBytes(text.Length == 0 ? "" : text + "\0"));
                }
                else if (field is byte[])
                {
                    body.AddRange((byte[])field);
                }
                else if (field is EncodedImage)
                {
                    var image = (EncodedImage)field;
                    body.AddRange(BitConverter.GetBytes((uint)(fixedLength + tail.Count)));
                    if (image.WithLength)
                    {
                        body.AddRange(BitConverter.GetBytes((uint)image.Data.Length));
                    }
                    tail.AddRange(image.Data);
                }
                else
                {
                    body.AddRange(BitConverter.GetBytes(Convert.ToUInt32(field, CultureInfo.InvariantCulture)));
                }
            }
            var frame = new List<byte>();
            frame.AddRange(BitConverter.GetBytes(code));
            frame.AddRange(BitConverter.GetBytes(id));
            frame.AddRange(BitConverter.GetBytes((uint)(fixedLength + tail.Count)));
            frame.AddRange(body);
            frame.AddRange(tail);
            return frame.ToArray();
        }
    }

    /// <summary>
    /// One student of the class as the teacher program knows it.
    /// </summary>
    class Pupil
    {
        public string Name, Login, Machine;
        public uint Address, Port, Channel;
        public uint State = Program.Normal;
    }

    public static class Program
    {
        // Response codes, as the library reads them.
        public const uint Synchronized = 0xae000001, UpdateResource = 0xae000002, Completed = 0xae000003,
            UpdateStudent = 0xae000004, RemoveStudent = 0xae000005, StudentThumbnail = 0xae000006,
            UpdateMenus = 0xae000007, UpdateConsoleStatus = 0xae000008, AddStatusMessage = 0xae000009,
            SelectStudents = 0xae00000a;

        // Student state bits, as the teacher program reports them.
        public const uint Normal = 1, Blanked = 2, Broadcast = 4, LoggedOff = 16, WebBlocked = 32,
            ApplicationBlocked = 64, RemoteControl = 512, PrinterBlocked = 2048, UsbBlocked = 4096,
            Muted = 16384, CoBrowsing = 1048576, PoweredOff = 33554432;

        const uint MagicSynchronizeValue = 0xEBEBEBEB;
        static readonly TimeSpan IdleLimit = TimeSpan.FromSeconds(30);

        static readonly object activityLock = new object();
        static DateTime lastActivity = DateTime.UtcNow;

        static readonly List<Pupil> pupils = new List<Pupil>();
        static readonly List<Pupil> removed = new List<Pupil>();
        static List<Pupil> selection = new List<Pupil>();
        static readonly Dictionary<uint, string> strings = new Dictionary<uint, string>();
        static readonly HashSet<WmsApiCommand> checkedItems = new HashSet<WmsApiCommand> { WmsApiCommand.IdmViewDetails };
        static ConsoleState state = ConsoleState.Active;
        static bool showingTeacher, showingStudent, viewing;
        static Stream client;

        static readonly WmsApiCommand[] Views =
        {
            WmsApiCommand.IdmThumbnailsSmall, WmsApiCommand.IdmThumbnailsMedium, WmsApiCommand.IdmThumbnailsLarge,
            WmsApiCommand.IdmThumbnailsExtraLarge, WmsApiCommand.IdmThumbnailsBestFit, WmsApiCommand.IdmViewDetails,
        };

        public static int Main(string[] args)
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            LoadClass(Path.Combine(folder, "class.txt"));
            LoadStrings(Path.Combine(folder, "strings.txt"));
            string pipeName = "IXLAZA_WMSAPI_PIPE_" + Process.GetCurrentProcess().SessionId.ToString(CultureInfo.InvariantCulture);
            Log("serving {0} with {1} students", pipeName, pupils.Count);

            var watchdog = new Thread(() =>
            {
                while (true)
                {
                    Thread.Sleep(1000);
                    lock (activityLock)
                    {
                        if (DateTime.UtcNow - lastActivity > IdleLimit)
                        {
                            Log("no client for {0} s, exiting", IdleLimit.TotalSeconds);
                            Environment.Exit(0);
                        }
                    }
                }
            });
            watchdog.IsBackground = true;
            watchdog.Start();

            while (true)
            {
                using (var server = new NamedPipeServerStream(pipeName, PipeDirection.InOut, 1, PipeTransmissionMode.Byte))
                {
                    server.WaitForConnection();
                    Touch();
                    Log("client connected");
                    client = server;
                    try
                    {
                        Serve();
                    }
                    catch (IOException)
                    {
                    }
                    Log("client gone");
                }
            }
        }

        static void Log(string format, params object[] args)
        {
            try
            {
                System.Console.WriteLine("WmsTeacher: " + String.Format(CultureInfo.InvariantCulture, format, args));
            }
            catch (IOException)
            {
                // The program that started this one has gone, and its console with it.
            }
        }

        static void Touch()
        {
            lock (activityLock)
            {
                lastActivity = DateTime.UtcNow;
            }
        }

        static void LoadClass(string path)
        {
            foreach (string line in File.ReadAllLines(path).Where(l => l.Length != 0 && !l.StartsWith("#")))
            {
                string[] parts = line.Split('\t');
                int port = int.Parse(parts[4], CultureInfo.InvariantCulture);
                pupils.Add(new Pupil
                {
                    Name = parts[0],
                    Login = parts[1],
                    Machine = parts[2],
                    // The first octet goes in the lowest byte, and the port in network byte order.
                    Address = BitConverter.ToUInt32(IPAddress.Parse(parts[3]).GetAddressBytes(), 0),
                    Port = (uint)(((port & 0xFF) << 8) | ((port >> 8) & 0xFF)),
                    Channel = uint.Parse(parts[5], CultureInfo.InvariantCulture),
                });
            }
        }

        static void LoadStrings(string path)
        {
            foreach (string line in File.ReadAllLines(path).Where(l => l.Length != 0 && !l.StartsWith("#")))
            {
                int tab = line.IndexOf('\t');
                strings[uint.Parse(line.Substring(0, tab), CultureInfo.InvariantCulture)] = line.Substring(tab + 1).Replace("\\t", "\t");
            }
        }

        static bool ReadFully(byte[] buffer, int count)
        {
            int read = 0;
            while (read < count)
            {
                int n = client.Read(buffer, read, count - read);
                if (n == 0)
                {
                    return false;
                }
                read += n;
            }
            return true;
        }

        static void Send(Frame frame)
        {
            byte[] bytes = frame.ToArray();
            client.Write(bytes, 0, bytes.Length);
        }

        static void Serve()
        {
            var header = new byte[12];
            while (ReadFully(header, 12))
            {
                uint code = BitConverter.ToUInt32(header, 0);
                uint counter = BitConverter.ToUInt32(header, 4);
                var payload = new byte[BitConverter.ToUInt32(header, 8) - 12];
                if (!ReadFully(payload, payload.Length))
                {
                    return;
                }
                Touch();
                Handle((CommandBusCommand)code, counter, payload);
            }
        }

        static uint Word(byte[] payload, int offset)
        {
            return BitConverter.ToUInt32(payload, offset);
        }

        /// <summary>
        /// Reads a target list (count, then address and port per student) into the students it
        /// names.
        /// </summary>
        static List<Pupil> Targets(byte[] payload, int offset)
        {
            var targets = new List<Pupil>();
            uint count = Word(payload, offset);
            for (int index = 0; index < count; index++)
            {
                uint address = Word(payload, offset + 4 + index * 8);
                uint port = Word(payload, offset + 8 + index * 8);
                targets.AddRange(pupils.Where(p => p.Address == address && p.Port == port));
            }
            return targets;
        }

        static void Handle(CommandBusCommand code, uint counter, byte[] payload)
        {
            switch (code)
            {
                case CommandBusCommand.Synchronize:
                    Log("#{0} Synchronize", counter);
                    Send(new Frame(Synchronized, counter).Add(Word(payload, 0)));
                    SendConsoleStatus(false);
                    SendMenus();
                    foreach (Pupil pupil in pupils)
                    {
                        SendStudent(pupil);
                    }
                    SendMessage(String.Format(CultureInfo.InvariantCulture, "Teacher program ready: {0} students in class", pupils.Count));
                    break;
                case CommandBusCommand.KeepAlive:
                    Log("#{0} KeepAlive", counter);
                    break;
                case CommandBusCommand.SetVisibility:
                case CommandBusCommand.SetParentWindow:
                case CommandBusCommand.SetRemoteDisplayWindow:
                    Log("#{0} {1} {2}", counter, code, Word(payload, 0));
                    break;
                case CommandBusCommand.SendMessage:
                    Log("#{0} SendMessage {1} wparam {2} lparam {3}", counter, (WmsApiMessage)Word(payload, 0), Word(payload, 4), Word(payload, 8));
                    Send(new Frame(Completed, counter).Add(0u));
                    break;
                case CommandBusCommand.SelectItems:
                    // The count is written twice; the target list starts at the second one.
                    selection = Targets(payload, 4);
                    Log("#{0} SelectItems {1}", counter, Names(selection));
                    break;
                case CommandBusCommand.GetResource:
                    GetString(counter, (WmsApiResourceType)Word(payload, 0), Word(payload, 4));
                    break;
                case CommandBusCommand.StartRemoteAssistance:
                case CommandBusCommand.StartShowStudentToStudents:
                    Log("#{0} {1}", counter, code);
                    SendMessage(String.Format(CultureInfo.InvariantCulture, "{0}: {1}", code, Names(selection)));
                    Send(new Frame(Completed, counter).Add(0u));
                    break;
                case CommandBusCommand.SendCommand:
                    var command = (WmsApiCommand)Word(payload, 0);
                    List<Pupil> targets = payload.Length > 4 ? Targets(payload, 8) : selection;
                    Log("#{0} SendCommand {1} for {2}", counter, command, Names(targets));
                    Command(command, targets);
                    Send(new Frame(Completed, counter).Add(0u));
                    break;
                default:
                    Log("#{0} unknown request {1:x8}", counter, (uint)code);
                    break;
            }
        }

        static void GetString(uint counter, WmsApiResourceType type, uint id)
        {
            string text;
            byte[] bytes = (type == WmsApiResourceType.String && strings.TryGetValue(id, out text)) ? Encoding.UTF8.GetBytes(text) : new byte[0];
            Log("#{0} GetResource {1} {2}: {3}", counter, type, id, bytes.Length == 0 ? "not found" : "found");
            Send(new Frame(UpdateResource, counter).Add(id, (uint)type, (uint)bytes.Length, bytes));
        }

        static string Names(IEnumerable<Pupil> group)
        {
            string names = String.Join(", ", group.Select(p => p.Name));
            return names.Length == 0 ? "no students" : names;
        }

        /// <summary>
        /// The command's own menu text, else its name.
        /// </summary>
        static string Title(WmsApiCommand command)
        {
            string text;
            if (strings.TryGetValue((uint)command, out text))
            {
                int tab = text.IndexOf('\t');
                return tab < 0 ? text : text.Substring(0, tab);
            }
            return command.ToString().Replace("Idm", "");
        }

        static void SetBits(List<Pupil> targets, uint bits, bool on)
        {
            foreach (Pupil pupil in targets)
            {
                pupil.State = on ? pupil.State | bits : pupil.State & ~bits;
            }
        }

        /// <summary>
        /// Sets the bits on the targets unless all of them have them already, then clears them.
        /// </summary>
        static void ToggleBits(List<Pupil> targets, uint bits)
        {
            SetBits(targets, bits, !targets.All(p => (p.State & bits) == bits));
        }

        static void Toggle(WmsApiCommand item)
        {
            if (!checkedItems.Remove(item))
            {
                checkedItems.Add(item);
            }
        }

        static void Command(WmsApiCommand command, List<Pupil> targets)
        {
            ConsoleState before = state;
            List<Pupil> changed = targets;
            switch (command)
            {
                case WmsApiCommand.IdmBlankScreen: SetBits(targets, Blanked, true); break;
                case WmsApiCommand.IdmUnblankScreen: SetBits(targets, Blanked, false); break;
                case WmsApiCommand.IdmButtonBlankScreen: ToggleBits(targets, Blanked); break;
                case WmsApiCommand.IdmBlankScreenAll: changed = pupils; SetBits(pupils, Blanked, true); break;
                case WmsApiCommand.IdmUnblankScreenAll: changed = pupils; SetBits(pupils, Blanked, false); break;
                case WmsApiCommand.IdmBlockInternet:
                case WmsApiCommand.IdmContextBlockAll:
                case WmsApiCommand.IdmContextAllowList:
                case WmsApiCommand.IdmContextBlockList: SetBits(targets, WebBlocked, true); break;
                case WmsApiCommand.IdmUnblockInternet: SetBits(targets, WebBlocked, false); break;
                case WmsApiCommand.IdmLimitApplications:
                case WmsApiCommand.IdmContextAllowAppsList:
                case WmsApiCommand.IdmContextBlockAppsList:
                case WmsApiCommand.IdmContextAllowListApps: SetBits(targets, ApplicationBlocked, true); break;
                case WmsApiCommand.IdmButtonLimitApplications: ToggleBits(targets, ApplicationBlocked); break;
                case WmsApiCommand.IdmRemoveApplicationLimiting: SetBits(targets, ApplicationBlocked, false); break;
                case WmsApiCommand.IdmLimitPrinting: SetBits(targets, PrinterBlocked, true); break;
                case WmsApiCommand.IdmButtonLimitPrinting: ToggleBits(targets, PrinterBlocked); break;
                case WmsApiCommand.IdmRemovePrintLimiting: SetBits(targets, PrinterBlocked, false); break;
                case WmsApiCommand.IdmLimitUsb: SetBits(targets, UsbBlocked, true); break;
                case WmsApiCommand.IdmButtonLimitUsb: ToggleBits(targets, UsbBlocked); break;
                case WmsApiCommand.IdmRemoveUsbLimiting: SetBits(targets, UsbBlocked, false); break;
                case WmsApiCommand.IdmMuteSpeakers: SetBits(targets, Muted, true); break;
                case WmsApiCommand.IdmButtonMute: ToggleBits(targets, Muted); break;
                case WmsApiCommand.IdmUnmuteSpeakers: SetBits(targets, Muted, false); break;
                case WmsApiCommand.IdmPowerOffStudent: SetBits(targets, PoweredOff, true); break;
                case WmsApiCommand.IdmPowerOnStudent: SetBits(targets, PoweredOff | LoggedOff, false); break;
                case WmsApiCommand.IdmLogOffStudent: SetBits(targets, LoggedOff, true); break;
                case WmsApiCommand.IdmRestartStudent:
                case WmsApiCommand.IdmGroupLogon: SetBits(targets, LoggedOff, false); break;
                case WmsApiCommand.IdmShowTeacherScreenFullScreen:
                case WmsApiCommand.IdmShowTeacherScreenWindowed:
                case WmsApiCommand.IdmShowTeacherScreenDefault:
                case WmsApiCommand.IdmShowTeacherScreenFullScreenAll:
                    showingTeacher = true;
                    changed = pupils;
                    SetBits(pupils, Broadcast, true);
                    break;
                case WmsApiCommand.IdmStopShowingTeacherScreen:
                case WmsApiCommand.IdmStopShowingTeacherScreenAll:
                    showingTeacher = false;
                    changed = pupils;
                    SetBits(pupils, Broadcast, false);
                    break;
                case WmsApiCommand.IdmShowStudentScreenToStudents: showingStudent = true; break;
                case WmsApiCommand.IdmButtonShowStudentScreenToStudents: showingStudent = !showingStudent; break;
                case WmsApiCommand.IdmStopShowingStudent: showingStudent = false; break;
                case WmsApiCommand.IdmViewStudentScreen:
                    viewing = true;
                    state = ConsoleState.Peeking;
                    break;
                case WmsApiCommand.IdmRemoteAssistance:
                    viewing = true;
                    state = ConsoleState.Peeking;
                    SetBits(targets, RemoteControl, true);
                    break;
                case WmsApiCommand.IdmStopViewingStudentScreen:
                    viewing = false;
                    state = ConsoleState.Active;
                    changed = pupils;
                    SetBits(pupils, RemoteControl, false);
                    break;
                case WmsApiCommand.IdmCoBrowse:
                case WmsApiCommand.IdmButtonCoBrowse:
                    Toggle(WmsApiCommand.IdmCoBrowse);
                    Toggle(WmsApiCommand.IdmButtonCoBrowse);
                    bool browsing = checkedItems.Contains(WmsApiCommand.IdmCoBrowse);
                    state = browsing ? ConsoleState.CoBrowse : ConsoleState.Active;
                    SetBits(targets, CoBrowsing, browsing);
                    break;
                case WmsApiCommand.IdmThumbnailsSmall:
                case WmsApiCommand.IdmThumbnailsMedium:
                case WmsApiCommand.IdmThumbnailsLarge:
                case WmsApiCommand.IdmThumbnailsExtraLarge:
                case WmsApiCommand.IdmThumbnailsBestFit:
                case WmsApiCommand.IdmViewDetails:
                    checkedItems.ExceptWith(Views);
                    checkedItems.Add(command);
                    changed = new List<Pupil>();
                    break;
                case WmsApiCommand.IdmViewScreenFeed:
                case WmsApiCommand.IdmViewStatusWindow:
                case WmsApiCommand.IdmShowEnrollmentMessages2:
                    Toggle(command);
                    changed = new List<Pupil>();
                    break;
                case WmsApiCommand.IdmSelectAll:
                    selection = new List<Pupil>(pupils);
                    foreach (Pupil pupil in pupils)
                    {
                        Send(new Frame(SelectStudents, 0).Add(pupil.Address, pupil.Port, 1u));
                    }
                    changed = new List<Pupil>();
                    break;
                case WmsApiCommand.IdmChooseRandomStudent:
                case WmsApiCommand.IdmButtonRandomStudent:
                    if (pupils.Count != 0)
                    {
                        Pupil chosen = pupils[new Random().Next(pupils.Count)];
                        selection = new List<Pupil> { chosen };
                        foreach (Pupil pupil in pupils)
                        {
                            Send(new Frame(SelectStudents, 0).Add(pupil.Address, pupil.Port, pupil == chosen ? 1u : 0u));
                        }
                        changed = selection;
                    }
                    break;
                case WmsApiCommand.IdmRefresh:
                case WmsApiCommand.IdmButtonRefresh:
                    SendConsoleStatus(true);
                    changed = pupils;
                    break;
                case WmsApiCommand.IdmRemoveStudentsFromClass:
                    foreach (Pupil pupil in targets)
                    {
                        pupils.Remove(pupil);
                        removed.Add(pupil);
                        Send(new Frame(RemoveStudent, 0).Add(pupil.Address, pupil.Port, pupil.Machine));
                    }
                    selection = selection.Except(targets).ToList();
                    changed = new List<Pupil>();
                    break;
                case WmsApiCommand.IdmAddSelectedStudentBackIntoClass:
                case WmsApiCommand.IdmLoadClassList:
                case WmsApiCommand.IdmLoadADClassList:
                case WmsApiCommand.IdmCreateClassList:
                    changed = new List<Pupil>(removed);
                    pupils.AddRange(removed);
                    removed.Clear();
                    break;
                case WmsApiCommand.IdmDismissClassList:
                    changed = new List<Pupil>(pupils);
                    foreach (Pupil pupil in pupils)
                    {
                        Send(new Frame(RemoveStudent, 0).Add(pupil.Address, pupil.Port, pupil.Machine));
                    }
                    removed.AddRange(pupils);
                    pupils.Clear();
                    selection.Clear();
                    break;
            }
            if (command != WmsApiCommand.IdmDismissClassList)
            {
                foreach (Pupil pupil in changed.Distinct().ToList())
                {
                    SendStudent(pupil);
                }
            }
            if (state != before || command == WmsApiCommand.IdmRefresh || command == WmsApiCommand.IdmButtonRefresh)
            {
                SendConsoleStatus(false);
            }
            SendMenus();
            SendMessage(String.Format(CultureInfo.InvariantCulture, "{0}: {1}", Title(command), Names(changed.Count == 0 ? targets : changed)));
        }

        static void SendMessage(string text)
        {
            Send(new Frame(AddStatusMessage, 0).Add(text));
        }

        static void SendConsoleStatus(bool refreshing)
        {
            // Refreshing list, selection changed, console state, machine names unique.
            Send(new Frame(UpdateConsoleStatus, 0).Add(refreshing ? 1u : 0u, 0u, (uint)state, 1u));
        }

        /// <summary>
        /// The state of every menu item: 0x2 disabled, 0x8 checked.
        /// </summary>
        static void SendMenus()
        {
            var frame = new Frame(UpdateMenus, 0);
            foreach (WmsApiCommand item in Enum.GetValues(typeof(WmsApiCommand)).Cast<WmsApiCommand>().Distinct())
            {
                if (item == WmsApiCommand.None)
                {
                    continue;
                }
                bool disabled = (item == WmsApiCommand.IdmStopShowingTeacherScreen && !showingTeacher)
                    || (item == WmsApiCommand.IdmStopShowingStudent && !showingStudent)
                    || (item == WmsApiCommand.IdmStopViewingStudentScreen && !viewing)
                    || (item == WmsApiCommand.IdmAddSelectedStudentBackIntoClass && removed.Count == 0);
                bool isChecked = checkedItems.Contains(item)
                    || (item == WmsApiCommand.IdmButtonShowStudentScreenToStudents && showingStudent);
                frame.Add((uint)item, (disabled ? 0x2u : 0u) | (isChecked ? 0x8u : 0u));
            }
            Send(frame);
        }

        static string Describe(uint bits)
        {
            var words = new List<string>();
            if ((bits & PoweredOff) != 0) words.Add("powered off");
            if ((bits & LoggedOff) != 0) words.Add("logged off");
            if ((bits & Blanked) != 0) words.Add("blanked");
            if ((bits & WebBlocked) != 0) words.Add("web blocked");
            if ((bits & ApplicationBlocked) != 0) words.Add("apps limited");
            if ((bits & PrinterBlocked) != 0) words.Add("printing limited");
            if ((bits & UsbBlocked) != 0) words.Add("USB limited");
            if ((bits & Muted) != 0) words.Add("muted");
            if ((bits & Broadcast) != 0) words.Add("watching teacher");
            if ((bits & RemoteControl) != 0) words.Add("assisted");
            if ((bits & CoBrowsing) != 0) words.Add("co-browsing");
            return words.Count == 0 ? "working" : String.Join(", ", words);
        }

        static byte[] Png(Bitmap bitmap)
        {
            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Sends the student with a state icon, then a thumbnail of its screen, both drawn from
        /// its name and state.
        /// </summary>
        static void SendStudent(Pupil pupil)
        {
            bool dark = (pupil.State & (Blanked | PoweredOff | LoggedOff)) != 0;
            Color color = (pupil.State & PoweredOff) != 0 ? Color.DimGray : (pupil.State & Blanked) != 0 ? Color.Black : (pupil.State & ~(Normal | Broadcast)) != 0 ? Color.OrangeRed : Color.SeaGreen;
            byte[] icon, thumbnail;
            using (var bitmap = new Bitmap(16, 16))
            using (var graphics = Graphics.FromImage(bitmap))
            {
                graphics.Clear(color);
                icon = Png(bitmap);
            }
            using (var bitmap = new Bitmap(256, 207))
            using (var graphics = Graphics.FromImage(bitmap))
            using (var font = new Font(FontFamily.GenericSansSerif, 14f))
            {
                graphics.Clear(dark ? Color.Black : Color.LightSteelBlue);
                Brush brush = dark ? Brushes.White : Brushes.Black;
                graphics.DrawString(pupil.Name, font, brush, 8, 8);
                graphics.DrawString(pupil.Machine, font, brush, 8, 40);
                graphics.DrawString(Describe(pupil.State), font, brush, new RectangleF(8, 72, 240, 120));
                thumbnail = Png(bitmap);
            }
            Send(new Frame(UpdateStudent, 0).Add(pupil.Address, pupil.Port, 7u, 2u, pupil.Channel, pupil.State,
                pupil.Login, pupil.Name, pupil.Machine, dark ? "" : "Notepad", "", "", "7.2",
                new EncodedImage { Data = icon, WithLength = true }));
            Send(new Frame(StudentThumbnail, 0).Add(pupil.Address, pupil.Port, pupil.Machine, new EncodedImage { Data = thumbnail }));
        }
    }
}
