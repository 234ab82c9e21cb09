using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Threading;
using IxlaZa.Wms.Teacher.CommandBus;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IxlaZa.Wms.Tests
{
    /// <summary>
    /// An encoded image placed after a frame's fixed fields: its start (and, for a state icon,
    /// its length) goes in the fields.
    /// </summary>
    class Blob
    {
        public byte[] Data;
        public bool WithLength;
    }

    static class Frames
    {
        /// <summary>
        /// A response frame as the teacher program writes it: code, id, total length, then the
        /// fields from offset 12 (uint, string or Blob), then the strings and images they point at.
        /// </summary>
        public static ResponseReceivedEventArgs Build(uint code, uint id, params object[] fields)
        {
            int fixedLength = 12;
            foreach (object field in fields)
            {
                Blob blob = field as Blob;
                fixedLength += (blob != null && blob.WithLength) ? 8 : 4;
            }
            var body = new List<byte>();
            var tail = new List<byte>();
            foreach (object field in fields)
            {
                switch (field)
                {
                    case uint value:
                        body.AddRange(BitConverter.GetBytes(value));
                        break;
                    case string text:
                        body.AddRange(BitConverter.GetBytes((uint)(text.Length == 0 ? 0 : fixedLength + tail.Count)));
                        if (text.Length != 0)
                        {
                            tail.AddRange(Encoding.UTF8.GetBytes(text + "\0"));
                        }
                        break;
                    case Blob blob:
                        body.AddRange(BitConverter.GetBytes((uint)(fixedLength + tail.Count)));
                        if (blob.WithLength)
                        {
                            body.AddRange(BitConverter.GetBytes((uint)blob.Data.Length));
                        }
                        tail.AddRange(blob.Data);
                        break;
                }
            }
            var frame = new List<byte>();
            frame.AddRange(BitConverter.GetBytes(code));
            frame.AddRange(BitConverter.GetBytes(id));
            frame.AddRange(BitConverter.GetBytes((uint)(fixedLength + tail.Count)));
            frame.AddRange(body);
            frame.AddRange(tail);
            return new ResponseReceivedEventArgs
            {
                ResponseCode = code,
                Id = id,
                Length = (uint)(frame.Count - 12),
                Payload = frame.ToArray(),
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
        public static ResponseReceivedEventArgs Student(uint address, uint port, string name, uint state, Blob icon = null)
        {
            var fields = new List<object> { address, port, 7u, 1u, 3u, state,
                "login_" + name, name, "pc-" + name, "Notepad", "example.org", "", "7.1" };
            if (icon == null)
            {
                fields.Add(0u);
                fields.Add(0u);
            }
            else
            {
                fields.Add(icon);
            }
            return Build(0xae000004, 0, fields.ToArray());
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
            manager.Finalizer.Stop();
            thread.Join();
        }
    }
}
