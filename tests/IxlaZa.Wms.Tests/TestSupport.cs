using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using IxlaZa.Wms.Teacher.CommandBus;
using WmsTeacherStandIn;
using Xunit;
using Console = IxlaZa.Wms.Teacher.Console;

[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: TestCollectionOrderer("IxlaZa.Wms.Tests.InOrder", "IxlaZa.Wms.Tests")]

namespace IxlaZa.Wms.Tests
{
    static class Frames
    {
        public static ResponseReceivedEventArgs Args(Frame frame)
        {
            byte[] bytes = frame.ToArray();
            return new ResponseReceivedEventArgs
            {
                ResponseCode = BitConverter.ToUInt32(bytes, 0),
                Id = BitConverter.ToUInt32(bytes, 4),
                Length = (uint)(bytes.Length - 12),
                Payload = bytes,
                PayloadOffset = 12,
            };
        }

        public static byte[] Png(int width, int height)
        {
            using (var bitmap = new Bitmap(width, height))
            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// An UpdateStudent frame; icon is null for none.
        /// </summary>
        public static ResponseReceivedEventArgs Student(uint address, uint port, string name, uint state, EncodedImage icon = null)
        {
            var frame = new Frame(Program.UpdateStudent, 0).Add(address, port, 7u, 1u, 3u, state,
                "login_" + name, name, "pc-" + name, "Notepad", "example.org", "", "7.1");
            return Args(icon == null ? frame.Add(0u, 0u) : frame.Add(icon));
        }
    }

    /// <summary>
    /// Runs the ResponseManager's own dispatch thread while a test feeds it frames, as the pipe's
    /// reader thread does after a connect, and stops it at the end.
    /// </summary>
    class Dispatcher : IDisposable
    {
        readonly ResponseManager manager;
        readonly Thread thread;

        public Dispatcher(ResponseManager manager)
        {
            this.manager = manager;
            thread = new Thread(ResponseManagerFinalizer.FinalizeThreadHandler);
            thread.Start(new object[] { manager.Finalizer, manager });
        }

        public void Dispose()
        {
            // Every dispatch thread of the manager waits on the one stop event, and a stop can
            // wake a thread left over from an earlier connection instead of this one: stop again
            // until this one has ended.
            do
            {
                manager.Finalizer.Stop();
            }
            while (!thread.Join(1000));
        }
    }

    /// <summary>
    /// The teacher program as the tests meet it: the stand-in started the way the tab starts it,
    /// from the folder of the library.
    /// </summary>
    static class TeacherProgram
    {
        public static readonly string PipeName = "IXLAZA_WMSAPI_PIPE_" + Process.GetCurrentProcess().SessionId;

        public static void Until(Func<bool> condition, string what, int milliseconds = 10000)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.ElapsedMilliseconds < milliseconds, "timed out waiting for " + what);
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Connects the console, starting the teacher program first where none answers, and waits
        /// for the class it sends after the sync.
        /// </summary>
        public static void Connect(int students = 4)
        {
            if (!Console.Singleton.CommandPipe.IsConnected)
            {
                Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
                for (int attempt = 0; ; attempt++)
                {
                    if (attempt > 0 || !Console.WmsTeacherLoaded)
                    {
                        Assert.True(Console.LoadWmsTeacher());
                    }
                    try
                    {
                        Console.Singleton.ConnectCommandPipe();
                        break;
                    }
                    catch (Exception e) when (e is TimeoutException || e is SynchronizationException)
                    {
                        // A connect while the teacher program is still letting the last client go
                        // can be dropped before the sync; it is tried again.
                        Assert.True(attempt < 3, "the teacher program does not answer");
                    }
                }
            }
            Until(() => Students().Count == students, "the class");
        }

        public static List<IxlaZa.Wms.Teacher.Student> Students()
        {
            var list = new List<IxlaZa.Wms.Teacher.Student>();
            Console.Singleton.CopyStudentsToList(list);
            return list;
        }

        public static IxlaZa.Wms.Teacher.Student Named(string name)
        {
            return Students().Find(s => s.StudentName == name);
        }

        /// <summary>
        /// Whether the stand-in that a launcher ran still runs: it serves the pipe until it has
        /// ended, a little after its launcher.
        /// </summary>
        static bool StandInRunning()
        {
            foreach (string folder in Directory.GetDirectories("/proc"))
            {
                try
                {
                    if (File.ReadAllText(Path.Combine(folder, "cmdline")).Contains("WmsTeacherStandIn.exe"))
                    {
                        return true;
                    }
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
            return false;
        }

        /// <summary>
        /// Ends every teacher program (stand-in) running here.
        /// </summary>
        public static void Stop()
        {
            foreach (Process process in Process.GetProcessesByName("WmsTeacher"))
            {
                try
                {
                    process.Kill();
                    process.WaitForExit(5000);
                }
                catch (InvalidOperationException)
                {
                }
            }
            Until(() => !Console.WmsTeacherLoaded && !StandInRunning(), "the teacher program to end");
        }
    }

    /// <summary>
    /// A peer of the test's own on the teacher program's pipe: it answers the sync with the given
    /// echo (none for null) and records the request codes it reads. The teacher program must not
    /// be running.
    /// </summary>
    class FakeTeacher : IDisposable
    {
        readonly NamedPipeServerStream server = new NamedPipeServerStream(TeacherProgram.PipeName, PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
        public readonly List<uint> Requests = new List<uint>();

        public FakeTeacher(uint? echo)
        {
            var thread = new Thread(() =>
            {
                try
                {
                    server.WaitForConnection();
                    var header = new byte[12];
                    while (server.Read(header, 0, 12) == 12)
                    {
                        var payload = new byte[BitConverter.ToUInt32(header, 8) - 12];
                        if (payload.Length != 0)
                        {
                            server.Read(payload, 0, payload.Length);
                        }
                        lock (Requests)
                        {
                            Requests.Add(BitConverter.ToUInt32(header, 0));
                        }
                        if (echo.HasValue && BitConverter.ToUInt32(header, 0) == (uint)CommandBusCommand.Synchronize)
                        {
                            byte[] reply = new Frame(Program.Synchronized, BitConverter.ToUInt32(header, 4)).Add(echo.Value).ToArray();
                            server.Write(reply, 0, reply.Length);
                        }
                    }
                }
                catch (Exception)
                {
                    // the test ended the peer
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        public void Dispose()
        {
            server.Dispose();
        }
    }
}
