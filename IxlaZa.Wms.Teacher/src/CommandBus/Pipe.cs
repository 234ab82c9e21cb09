using System;
using System.Collections.Generic;
using System.IO.Pipes;
using System.Threading;
using Microsoft.SharedComputing.Utils;
using System.Text;
using System.Globalization;
using System.Timers;

namespace IxlaZa.Wms.Teacher.CommandBus
{
    /// <summary>
    /// Client end of the per-session command pipe. All writes, and the command counter, go through
    /// PipeLock; the keep-alive timer is paused while a write runs.
    /// </summary>
    public class Pipe : IDisposable
    {
        /// <summary>
        /// define the command counter, which is a value that must be incremented by a sender prior to sending the command header.
        /// Note:  if the sender fails to increment this value, no outstanding waits will return.
        /// </summary>
        [CLSCompliant(false)]
        protected UInt32 CommandCounter { get; set; }

        /// <summary>
        /// Named pipe client stream, used by both the client and the server
        /// </summary>
        protected NamedPipeClientStream PipeClient { get; set; }

        /// <summary>
        /// object used to lock accesses to the pipe buffers and write buffer
        /// </summary>
        protected object PipeLock { get; set; }

        /// <summary>
        /// Locally stored list of outstanding commands which are used to provide ActiveX command pump 
        /// behavior for synchronous commands.  
        /// </summary>
        protected Dictionary<uint, OutstandingCommand> OutstandingCommands { get; set; }

        public ResponseReceivedEventHandler ResponseReceived;

        public Pipe(int timeout)
        {
            // The session id is added to the name, giving one pipe per session, e.g.
            // "IXLAZA_WMSAPI_PIPE_2" in session 2.
            string sessionString = System.Diagnostics.Process.GetCurrentProcess().SessionId.ToString();
            // Built from the base name each time, so a second instance in one process gets the
            // same name.
            PipeName = string.Format("{0}_{1}", BasePipeName, sessionString);

            this.OutstandingCommands = new Dictionary<uint, OutstandingCommand>();
            this.PipeLock = new object();
            this.Timeout = timeout;

            this.ResponseManager = new ResponseManager();

            KeepAliveMutex = new Mutex();
            // Keep-alive fires 2 s after it is last enabled. AutoReset is off, so each write that
            // re-enables the timer pushes the next keep-alive back.
            KeepAliveTimer = new System.Timers.Timer(2000);
            KeepAliveTimer.Elapsed += new ElapsedEventHandler(KeepAliveTimer_Elapsed);
            KeepAliveTimer.AutoReset = false;
        }


        /// <summary>
        /// Protected mutex/timer handler.
        /// This will aggressively get the mutex guarding the KeepAlive timer and attempt a resend if it is successful.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void KeepAliveTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Zero timeout: if another tick already holds the mutex, this tick is dropped, not
            // queued.
            if (!KeepAliveMutex.WaitOne(0))
            {
                return;
            }
            KeepAliveTimer.Enabled = false;
            try
            {
                SendKeepAlive();
            }
            finally
            {
                // The timer is re-armed only while connected, so once the link drops keep-alives
                // stop until Connect runs again.
                if (IsConnected)
                {
                    KeepAliveTimer.Enabled = true;
                }
                KeepAliveMutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Convert a response header to a printable string
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="baseOffset"></param>
        /// <returns></returns>
        public string ResponseHeaderToString(byte[] buffer, int baseOffset)
        {
            StringBuilder sb = new StringBuilder();
            // Layout is four little-endian uint32 fields at offsets 0, 4, 8 and 12; buffer must
            // hold baseOffset+16 bytes.
            sb.AppendFormat(CultureInfo.CurrentCulture, 
                "Response Buffer:(Response Code, {0})(Sequence,{1})(Length,{2})(Result,{3})",
                BitConverter.ToUInt32(buffer, baseOffset), 
                BitConverter.ToUInt32(buffer, baseOffset + 4), 
                BitConverter.ToUInt32(buffer, baseOffset + 8),
                BitConverter.ToUInt32(buffer, baseOffset + 12));
            return sb.ToString();
        }

        /// <summary>
        /// Convert a command header to a printable string
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="baseOffset"></param>
        /// <returns></returns>
        public string CommandHeaderToString(byte[] buffer, int baseOffset, int length)
        {
            StringBuilder sb = new StringBuilder();
            // Prints the three header fields at 0, 4 and 8, then the live counter, which may
            // already have moved past the sequence number in the buffer.
            sb.AppendFormat(CultureInfo.CurrentCulture,
                "Command Header:(Command Code, {0})(Sequence #,{1})(Length, {2})(Current Command Counter,{3})", 
                BitConverter.ToUInt32(buffer, baseOffset),
                BitConverter.ToUInt32(buffer, baseOffset + 4), 
                BitConverter.ToUInt32(buffer, baseOffset + 8),
                CommandCounter);
            return sb.ToString();
        }

        public bool IsConnected
        {
            get
            {
                return (PipeClient != null && PipeClient.IsConnected);
            }
        }

        private EventHandler connectedHandler;
        /// <summary>
        /// Lock-free add/remove: the CAS is retried until no other thread has swapped the delegate
        /// in between.
        /// </summary>
        public event EventHandler Connected
        {
            add
            {
                EventHandler subscriberList = connectedHandler;
                EventHandler assumedSubscriberList;
                do
                {
                    assumedSubscriberList = subscriberList;
                    var newSubscriberList = (EventHandler)Delegate.Combine(assumedSubscriberList, value);
                    subscriberList = System.Threading.Interlocked.CompareExchange(ref connectedHandler, newSubscriberList, assumedSubscriberList);
                } while (subscriberList != assumedSubscriberList); 
            }
            remove
            {
                EventHandler subscriberList = connectedHandler;
                EventHandler assumedSubscriberList;
                do
                {
                    assumedSubscriberList = subscriberList;
                    var newSubscriberList = (EventHandler)Delegate.Remove(assumedSubscriberList, value);
                    subscriberList = System.Threading.Interlocked.CompareExchange(ref connectedHandler, newSubscriberList, assumedSubscriberList);
                } while (subscriberList != assumedSubscriberList);
            }
        }

        private EventHandler disconnectedHandler;
        public event EventHandler Disconnected
        {
            add
            {
                EventHandler subscriberList = disconnectedHandler;
                EventHandler assumedSubscriberList;
                do
                {
                    assumedSubscriberList = subscriberList;
                    var newSubscriberList = (EventHandler)Delegate.Combine(assumedSubscriberList, value);
                    subscriberList = System.Threading.Interlocked.CompareExchange(ref disconnectedHandler, newSubscriberList, assumedSubscriberList);
                } while (subscriberList != assumedSubscriberList);
            }
            remove
            {
                EventHandler subscriberList = disconnectedHandler;
                EventHandler assumedSubscriberList;
                do
                {
                    assumedSubscriberList = subscriberList;
                    var newSubscriberList = (EventHandler)Delegate.Remove(assumedSubscriberList, value);
                    subscriberList = System.Threading.Interlocked.CompareExchange(ref disconnectedHandler, newSubscriberList, assumedSubscriberList);
                } while (subscriberList != assumedSubscriberList);
            }
        }

        /// <summary>
        /// Server's name for the named pipe.  Currently just localhost, should be network visible to allow for network based access
        /// </summary>
        private static string PipeServer = ".";

        /// <summary>
        /// Named pipe name.  Hard coded.
        /// </summary>
        private const string BasePipeName = "IXLAZA_WMSAPI_PIPE";
        private static string PipeName = BasePipeName;

        /// <summary>
        /// Connect to the Named Pipe
        /// </summary>
        /// <param name="timeout"></param>
        public void Connect(int timeout)
        {
            Thread responseThread;
            bool gotLock = false;
            try
            {
                // Holding PipeLock means no write can interleave while the stream is replaced and
                // the counter reset.
                Monitor.Enter(PipeLock, ref gotLock);
                KeepAliveTimer.Enabled = false;
                if (null != PipeClient)
                {
                    PipeClient.Dispose();
                    PipeClient = null;
                }
                this.PipeClient = new NamedPipeClientStream(PipeServer, PipeName, PipeDirection.InOut, PipeOptions.WriteThrough | PipeOptions.Asynchronous);
                // The counter restarts at 0 on each connection, so the first request, the sync,
                // uses id 0; commands still pending from the last connection (aborted by its
                // disconnect) would hold those ids, so they go.
                CommandCounter = 0;
                lock (OutstandingCommands) OutstandingCommands.Clear();

                this.PipeClient.Connect(timeout);

                // The reader thread must start before the sync write, otherwise its reply would
                // never be read and the wait would only time out.
                responseThread = new Thread(new ParameterizedThreadStart(ResponseManager.ResponseThreadHandler));
                responseThread.Start(new object[] { this, ResponseManager, PipeClient });

                //create the synchronization request
                byte[] syncBuff = BitConverter.GetBytes(MagicSynchronizeValue);
                try
                {
                    // Blocks while still holding PipeLock. Monitor is reentrant, so the nested
                    // Write and WriteAsync calls on this thread go through.
                    OutstandingCommand oc = Write((uint)CommandBusCommand.Synchronize, syncBuff, syncBuff.Length, timeout);
                    // The server must echo 0xEBEBEBEB; any other value means the two ends disagree
                    // on framing.
                    if ((uint)(oc.ReturnValue ?? 0xFFFFFFFF) != MagicSynchronizeValue)
                    {
                        Disconnect();
                        throw new SynchronizationException();
                    }                    
                }
                catch (TimeoutException)
                {
                    Disconnect();
                    throw;
                }
                catch (AbortedException)
                {
                    Disconnect();
                    throw;
                }
            }
            finally
            {
                if (gotLock)
                {
                    Monitor.Exit(PipeLock);
                }
            }
            // Connected is raised on a separate thread so subscribers cannot block Connect or
            // deadlock on PipeLock.
            Thread asyncEvent = new Thread(() =>
            {
                if (connectedHandler != null)
                {
                    connectedHandler(this,  new EventArgs());
                }
                });
            asyncEvent.Start();
            KeepAliveTimer.Enabled = true;
        }

        /// <summary>
        /// Disconnect the pipes
        /// </summary>
        public void Disconnect()
        {
            bool gotLock = false;
            try
            {
                Monitor.Enter(PipeLock, ref gotLock);
                KeepAliveTimer.Enabled = false;
                // Aborting every pending command wakes its waiter with WaitResult.Aborted at once,
                // instead of leaving it until timeout.
                if (this.PipeClient != null)
                {
                    this.PipeClient.Close();
                }
                lock (OutstandingCommands)
                {
                    foreach (OutstandingCommand oc in this.OutstandingCommands.Values)
                    {
                        oc.AbortedEvent.Set();
                    }
                }
            }
            finally
            {
                if (gotLock)
                {
                    Monitor.Exit(PipeLock);
                }
            }
            // Raised after PipeLock is released, on the calling thread.
            if (disconnectedHandler != null)
            {
                disconnectedHandler(this, new EventArgs());
            }
        }

        public bool CanRead
        {
            get
            {
                if(IsConnected)
                {
                   return PipeClient.CanRead;
                }
                return false;
            }
        }

        public bool CanWrite
        {
            get
            {
               if(IsConnected)
               {
                   return PipeClient.CanWrite;
               }
               return false;
            }
        }

        /// <summary>
        /// Magic value used for synchronization
        /// </summary>
        private const UInt32 MagicSynchronizeValue = 0xEBEBEBEB;

        /// <summary>
        /// Define the keep alive timer, which is a timeout period between sends to keep the client and server in sync.
        /// </summary>
        protected System.Timers.Timer KeepAliveTimer { get; set; }

        /// <summary>
        /// Define the keep alive timer's mutex
        /// </summary>
        protected Mutex KeepAliveMutex { get; set; }

        /// <summary>
        /// Maximum expected # of students supported by the program ( clamps future beyond )
        /// </summary>
        private const int MaxStudents = 3000;

        /// <summary>
        /// Write to a specific command to the app, non blocking
        /// </summary>
        /// <param name="command"></param>
        /// <param name="payload"></param>
        /// <param name="payloadLength"></param>
        [CLSCompliant(false)]
        public void WriteAsync(UInt32 command, byte[] payload, int payloadLength)
        {

            // The header holds command, counter and total length, each a uint32 at offsets 0, 4
            // and 8.
            int commandHeaderSize = Constants.BaseCommandHeaderSize;

            //create a buffer into which we can copy & write with 1 call
            byte[] commandBuffer = new byte[payloadLength + commandHeaderSize];
            
            try
            {
                bool gotLock = false;
                try
                {
                    Monitor.Enter(PipeLock, ref gotLock);
                    KeepAliveTimer.Enabled = false;
                    try
                    {
                        //Create the buffer
                        if (!PipeClient.CanWrite)
                        {
                            EventLog.EventWrite(EventLevel.Error, (int)Constants.EventLogCodes.LogCodePipeDegraded,
                                string.Format(CultureInfo.CurrentCulture, "Pipe.CanWrite is false"));
                            return;
                        }
                        Buffer.BlockCopy(BitConverter.GetBytes(command), 0, commandBuffer, 0, 4);
                        Buffer.BlockCopy(BitConverter.GetBytes(CommandCounter), 0, commandBuffer, 4, 4);
                        // The length field counts header plus payload, e.g. a 12-byte payload with
                        // a 12-byte header gives 24.
                        Buffer.BlockCopy(BitConverter.GetBytes(payloadLength + commandHeaderSize), 0, commandBuffer, 8, 4);

                      
                        //ship out the header
                        PipeClient.Write(commandBuffer, 0, commandHeaderSize);
                        // A null payload is allowed only with payloadLength 0, because then it is
                        // never touched.
                        if (payloadLength != 0)
                        {
                            //ship out the rest of the payload
                            PipeClient.Write(payload, 0, payloadLength);
                        }

                        //increment the counter as required
                        if (CommandCounter == UInt32.MaxValue - 1)
                        {
                            // Wraps after MaxValue-1, so MaxValue itself is never used as an id.
                            CommandCounter = 0;
                        }
                        else
                        {
                            CommandCounter += 1;
                        }
                    }
                    finally
                    {
                        // Re-armed only while connected, so a failed write or a closed pipe ends
                        // the keep-alives until Connect runs again.
                        if (IsConnected)
                        {
                            KeepAliveTimer.Enabled = true;
                        }
                    }
                }
                finally
                {
                    if (gotLock)
                    {
                        Monitor.Exit(PipeLock);
                    }
                }
            }
            catch (Exception)
            {
                //If we are in the process of shutting down, don't bother logging
                if (ShutdownManager.Singleton.IsShuttingDown)
                {
                    // Errors during shutdown are swallowed silently, and the pipe is not
                    // disconnected.
                    return;
                }
                EventLog.EventWrite(EventLevel.Error, (int)Constants.EventLogCodes.LogCodePipeDegraded,
                                CommandHeaderToString(commandBuffer, 0, commandHeaderSize + payloadLength));
                // Any write failure tears the link down, which aborts all pending commands.
                this.Disconnect();
            }
        }


        /// <summary>
        /// Write a command to the command bus.  Block until the request times out, or a reply comes from the server
        /// </summary>
        /// <param name="command"></param>
        /// <param name="payload"></param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        [CLSCompliant(false)]
        public OutstandingCommand Write(UInt32 command, byte[] payload, int payloadLength, int timeout)
        {
            OutstandingCommand oc = null;
            bool gotLock = false;
            try
            {
                Monitor.Enter(PipeLock, ref gotLock);
                // The pending entry is registered under the current counter before sending, inside
                // the same lock, so it matches the sequence number WriteAsync writes and a fast
                // reply finds it.
                oc = new OutstandingCommand(this.CommandCounter);
                lock (OutstandingCommands) this.OutstandingCommands.Add(oc.Id, oc);
                WriteAsync(command, payload, payloadLength);
            }
            finally
            {
                if (gotLock)
                { Monitor.Exit(PipeLock); }
            }
            // The wait happens outside PipeLock so that other writers and CompleteCommand are not
            // blocked meanwhile.
            WaitResult result = oc.Wait(timeout);
            //Suppress exceptions when we're shutting down
            if (ShutdownManager.Singleton.IsShuttingDown)
            {
                // During shutdown the command is returned whatever the result; ReturnValue may be
                // null.
                return oc;
            }
            if (result == WaitResult.Completed)
            {
                return oc;
            }
            if (result == WaitResult.Timeout)
            {
                throw new TimeoutException();
            }
            //Log still connected/non-shutting down exceptions
            if (IsConnected == true)
            {
                // Aborted while still connected is an error for the caller; aborted after the link
                // is lost is only logged.
                throw new AbortedException();
            }
            EventLog.EventWrite(EventLevel.Error, (int)Constants.EventLogCodes.LogCodePipeDegraded,
                string.Format(CultureInfo.CurrentCulture, "IxlaZa command aborted due to lost connection to pipe"));
            return oc;
        }

        [CLSCompliant(false)]
        public virtual void CompleteCommand(UInt32 id, object returnValue)
        {
            // Called from the reader thread without PipeLock (Connect holds it while it waits for
            // the sync reply), so the table is locked on its own against Write's adds.
            KeepAliveTimer.Enabled = false;
            bool gotLock = false;
            try
            {
                Monitor.Enter(OutstandingCommands, ref gotLock);
                OutstandingCommand oc = null;
                foreach (OutstandingCommand t in OutstandingCommands.Values)
                {
                    if (t.Id == id)
                    {
                        oc = t;
                        break;
                    }
                }
                // A reply whose id matches no pending command is dropped, e.g. a late reply after
                // a timeout.
                if (oc != null)
                {
                    oc.ReturnValue = returnValue;
                    OutstandingCommands.Remove(oc.Id);
                    oc.CompletedEvent.Set();
                }
            }
            finally
            {
                if (gotLock)
                {
                    Monitor.Exit(OutstandingCommands);
                }
                if (IsConnected)
                {
                    KeepAliveTimer.Enabled = true;
                }
            }
        }

        public ResponseManager ResponseManager
        {
            get;
            private set;
        }

        protected int Timeout
        {
            get;
            set;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (this.PipeClient != null)
            {
                this.PipeClient.Dispose();
            }
            KeepAliveTimer.Dispose();
            KeepAliveMutex.Dispose();
            GC.SuppressFinalize(this);
        }

        #region IDisposable Members


        public void Dispose()
        {
            Dispose(true);
        }


        #endregion

        #region IxlaZa Instrumented Commands

        /// <summary>
        /// Set the preview window
        /// </summary>
        /// <param name="hWnd"></param>
        public void SetParentWindow(IntPtr hWnd)
        {
            byte[] buffer = new byte[4];
            // Only the low 32 bits of the handle are sent.
            Buffer.BlockCopy(BitConverter.GetBytes((uint)(int)hWnd), 0, buffer, 0, 4);
            WriteAsync((uint)CommandBusCommand.SetParentWindow, buffer, buffer.Length);
        }

        /// <summary>
        /// Set the remove display window - this cannot be set after the notification icon is created ( it will have no effect )
        /// </summary>
        /// <param name="hWnd"></param>
        public void SetRemoteDisplayWindow(IntPtr hWnd)
        {
            byte[] buffer = new byte[4];
            Buffer.BlockCopy(BitConverter.GetBytes((uint)(int)hWnd), 0, buffer, 0, 4);
            WriteAsync((uint)CommandBusCommand.SetRemoteDisplayWindow, buffer, buffer.Length);
        }

        /// <summary>
        /// Set whether the notification icon is visible
        /// </summary>
        /// <param name="visible"></param>
        public void SetVisibility(bool visible)
        {
            byte[] buffer = new byte[4];
            Buffer.BlockCopy(BitConverter.GetBytes((uint)(visible ? 1 : 0)), 0, buffer, 0, 4);
            WriteAsync((uint)CommandBusCommand.SetVisibility, buffer, buffer.Length);
        }

        /// <summary>
        /// Send a simple non-target command
        /// </summary>
        /// <param name="command"></param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        [CLSCompliant(false)]
        public UInt32 SendCommand(UInt32 command, int timeout)
        {
            byte[] buffer = new byte[4];
            Buffer.BlockCopy(BitConverter.GetBytes(command), 0, buffer, 0, 4);
            OutstandingCommand oc = Write((uint)CommandBusCommand.SendCommand, buffer, buffer.Length, timeout);
            if (oc != null)
            {
                return (uint)(oc.ReturnValue ?? 0xFFFFFFFF);
            }
            else
            {
                // Write never returns null as shown, so this branch is not reached in practice.
                return 0xFFFFFFFF;
            }
        }

        /// <summary>
        /// Send a command that does not require a response
        /// </summary>
        /// <param name="command"></param>
        [CLSCompliant(false)]
        public void SendCommandAsync(UInt32 command)
        {
            byte[] buffer = new byte[4];
            Buffer.BlockCopy(BitConverter.GetBytes(command), 0, buffer, 0, 4);
            WriteAsync((uint)CommandBusCommand.SendCommand, buffer, buffer.Length);
        }

        /// <summary>
        /// Send a non-target command that is not listed above
        /// </summary>
        /// <param name="message"></param>
        /// <param name="wparam"></param>
        /// <param name="lparam"></param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        [CLSCompliant(false)]
        public UInt32 SendMessage(UInt32 message, UInt32 wparam, UInt32 lparam, int timeout)
        {
            byte[] buffer = new byte[4*3];
            Buffer.BlockCopy(BitConverter.GetBytes(message), 0, buffer, 0, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(wparam), 0, buffer, 4, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(lparam), 0, buffer, 8, 4);
            OutstandingCommand oc = Write((uint)CommandBusCommand.SendMessage, buffer, buffer.Length, timeout);
            // A Timeout, or an Abort while connected, ends in an exception; an Abort after the
            // link is lost leaves no value, and 0xFFFFFFFF is returned.
            return (uint)(oc.ReturnValue ?? 0xFFFFFFFF);
        }

        /// <summary>
        /// Post a non-target non-request based message that is not listed above
        /// </summary>
        /// <param name="message"></param>
        /// <param name="wparam"></param>
        /// <param name="lparam"></param>
        [CLSCompliant(false)]
        public void PostMessage(UInt32 message, UInt32 wparam, UInt32 lparam)
        {
            byte[] buffer = new byte[4 * 3];
            Buffer.BlockCopy(BitConverter.GetBytes(message), 0, buffer, 0, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(wparam), 0, buffer, 4, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(lparam), 0, buffer, 8, 4);
            WriteAsync((uint)CommandBusCommand.SendMessage, buffer, buffer.Length);
        }

        /// <summary>
        /// Writes the count followed by an (Address, TcpPort) pair of 4+4 bytes per student.
        /// Returns the bytes written, e.g. 3 students give 4+24=28.
        /// </summary>
        protected int WriteTargetList(IList<Student> students, byte[] buffer, int offset)
        {
            int length = 0;
            Buffer.BlockCopy(BitConverter.GetBytes((uint)students.Count), 0, buffer, offset, 4);
            length += 4;
            offset += 4;
            foreach (Student student in students)
            {
                Buffer.BlockCopy(BitConverter.GetBytes(student.Address), 0, buffer, offset, 4);
                offset += 4;
                Buffer.BlockCopy(BitConverter.GetBytes(student.TcpPort), 0, buffer, offset, 4);
                offset += 4;
                length += 8;
            }
            return length;
        }

        public void SelectItems(IList<Student> students)
        {
            // Sized for MaxStudents and both counts; more students than that overflow the buffer
            // and BlockCopy throws.
            byte[] buffer = new byte[MaxStudents * 8 + 8];
            int length = 0;
            // The count is written here and again by WriteTargetList, so the payload carries it
            // twice.
            Buffer.BlockCopy(BitConverter.GetBytes(students.Count), 0, buffer, length, 4);
            length += 4;
            length += WriteTargetList(students, buffer, length);

            WriteAsync((uint)CommandBusCommand.SelectItems, buffer, length);
        }

        /// <summary>
        ///  Select targets, and send a command with a method that is blocking ( to the app )
        /// </summary>
        /// <param name="students"></param>
        /// <param name="command"></param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        [CLSCompliant(false)]
        public UInt32 SelectAndSendCommand(IList<Student> students, UInt32 command, int timeout)
        {
            // Layout is command, count, then the target list written by WriteTargetList (which
            // repeats the count). The extra 4 bytes beyond SelectItems make room for the command.
            byte[] buffer = new byte[MaxStudents * 8 + 12];
            Buffer.BlockCopy(BitConverter.GetBytes(command), 0, buffer, 0, 4);
            int length = 4;
            Buffer.BlockCopy(BitConverter.GetBytes(students.Count), 0, buffer, length, 4);
            length += 4;
            length += WriteTargetList(students, buffer, length);

            OutstandingCommand oc = Write((uint)CommandBusCommand.SendCommand, buffer, length, timeout);
            return (uint)(oc.ReturnValue ?? 0xFFFFFFFF);
        }

        /// <summary>
        /// Send a command to a specified list of targets, wait for them all to complete 
        /// </summary>
        /// <param name="students"></param>
        /// <param name="command"></param>
        [CLSCompliant(false)]
        public void SelectAndSendCommandAsync(IList<Student> students, UInt32 command)
        {
            byte[] buffer = new byte[MaxStudents * 8 + 12];
            Buffer.BlockCopy(BitConverter.GetBytes(command), 0, buffer, 0, 4);
            int length = 4;
            Buffer.BlockCopy(BitConverter.GetBytes(students.Count), 0, buffer, length, 4);
            length += 4;
            length += WriteTargetList(students, buffer, length);

            WriteAsync((uint)CommandBusCommand.SendCommand, buffer, length);
        }

        /// <summary>
        /// Send the command to the specified teacher
        /// </summary>
        /// <param name="timeout"></param>
        /// <returns></returns>
        [CLSCompliant(false)]
        public UInt32 StartRemoteAssistance(int timeout)
        {
            OutstandingCommand oc = Write((uint)CommandBusCommand.StartRemoteAssistance, null, 0, timeout);
            return (uint)(oc.ReturnValue ?? 0xFFFFFFFF);
        }

        /// <summary>
        /// A keep alive mechanism to ensure the student app remains synchronized with the teacher app.
        /// If this command is not received by the student or teacher apps within the timeout,
        /// that end is supposed to exit.
        /// </summary>
        [CLSCompliant(false)]
        public void SendKeepAlive()
        {
            WriteAsync((uint)CommandBusCommand.KeepAlive, null, 0);
        }


        /// <summary>
        /// send the command to all teachers
        /// </summary>
        /// <param name="timeout"></param>
        /// <returns></returns>
        [CLSCompliant(false)]
        public UInt32 StartShowStudentToStudents(int timeout)
        {
            OutstandingCommand oc = Write((uint)CommandBusCommand.StartShowStudentToStudents, null, 0, timeout);
            return (uint)(oc.ReturnValue ?? 0xFFFFFFFF);
        }

        /// <summary>
        /// Get a menu, blocks
        /// </summary>
        /// <param name="resourceType"></param>
        /// <param name="id"></param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        [CLSCompliant(false)]
        public object GetResource(WmsApiResourceType resourceType, UInt32 id, int timeout)
        {
            byte[] packetBuffer = new byte[4 + 4];
            Buffer.BlockCopy(BitConverter.GetBytes((uint)resourceType), 0, packetBuffer, 0, 4);
            int offset = 4;
            Buffer.BlockCopy(BitConverter.GetBytes(id), 0, packetBuffer, offset, 4);
            offset += 4;
            OutstandingCommand oc = Write((uint)CommandBusCommand.GetResource, packetBuffer, offset, timeout);
            return oc.ReturnValue;
        }

        #endregion
    }
}
