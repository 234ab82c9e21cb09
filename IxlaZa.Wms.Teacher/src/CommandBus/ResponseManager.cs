/*
 * Reads framed responses from a named pipe on a dedicated thread and turns each one into student,
 * menu, console status, status message or command completion updates. ResponseThreadHandler fills
 * one reusable buffer with a 12-byte header (code at 0, counter at 4, total length at 8) followed
 * by the rest of the message, then calls ResponseReceived, which switches on the code to a Handle
 * method. Handlers read fields at fixed byte offsets from the start of that buffer. Strings are
 * reached through 32-bit offsets that StringFromResponseBuffer follows. Student changes go through
 * Console.Singleton, and the resulting event args are passed to the Finalizer, whose thread
 * ResponseThreadHandler starts and whose Stop it calls on exit.
 */
using System;
using System.IO;
using System.Globalization;
using System.Collections.Generic;
using System.Text;
using System.IO.Pipes;
using System.Threading;
using System.Security.AccessControl;
using System.Security.Principal;
using Microsoft.SharedComputing.Utils;


namespace  IxlaZa.Wms.Teacher.CommandBus
{
    /// <summary>
    /// Holds one handler list per public event and the Finalizer that receives the event args built
    /// by the Handle methods; the same instance is used by the reading thread and handed to the
    /// finalizer thread it starts.
    /// </summary>
    public class ResponseManager
    {
        /// <summary>
        /// Each of these fields is the combined delegate behind one public event, replaced
        /// atomically by that event's add and remove accessors; null means no subscribers.
        /// </summary>
        private StudentListChangedResponseEventHandler studentListChangedResponseEventHandlers = null;
        private UpdateConsoleStatusResponseEventHandler updateConsoleStatusResponseEventHandlers = null;
        private SelectStudentsResponseEventHandler selectStudentsResponseEventHandlers = null;
        private UpdateMenusResponseEventHandler updateMenusResponseEventHandlers = null;
        private AddStatusMessageResponseEventHandler addStatusMessageResponseEventHandlers = null;

        /// <summary>
        /// Created by the constructor for this instance; the Handle methods hand their results to
        /// it through FinalizeResponse rather than invoking the events themselves.
        /// </summary>
        public ResponseManagerFinalizer Finalizer { get; set; }

        public ResponseManager()
        {
            Finalizer = new ResponseManagerFinalizer(this);
        }

        /// <summary>
        /// Called once per complete message on the reading thread, which waits for it to return
        /// before reusing the buffer, so handlers may read args.Payload directly but must copy
        /// anything they keep.
        /// </summary>
        public void ResponseReceived(object sender, ResponseReceivedEventArgs args)
        {
            // The sender must be the Pipe the message arrived on, because command completions and
            // resource replies are delivered back to it.
            Pipe currentPipe = sender as Pipe;
            if (currentPipe == null)
            {
                throw new InvalidCastException("sender is not a pipe in ResponseReceived");
            }
            // A null args is rejected before any field of the payload is read.
            if (args == null)
            {
                throw new InvalidOperationException("args is null to Pipe_ResponseReceived");
            }
            // Dispatch is on the code from byte 0; case order has no effect in C#, so the default
            // placed among the cases still receives only codes that have no case of their own.
            switch (args.ResponseCode)
            {
                case (uint)CommandBusResponse.UpdateResource:
                    HandleUpdateResource(currentPipe, args);
                    break;
                // Every code without its own case is treated as a command completion carrying the
                // request's counter at 4 and its return value at 12.
                default:
                    uint commandId = BitConverter.ToUInt32(args.Payload, 4);
                    uint returnValue = BitConverter.ToUInt32(args.Payload, 12);
                    currentPipe.CompleteCommand(commandId, returnValue);
                    break;
                case (uint)CommandBusResponse.UpdateStudent:
                    HandleUpdateStudent(args);
                    break;
                case (uint)CommandBusResponse.RemoveStudent:
                    HandleRemoveStudent(args);
                    break;
                case (uint)CommandBusResponse.StudentThumbnail:
                    HandleStudentThumbnail(args);
                    break;
                case (uint)CommandBusResponse.UpdateMenus:
                    HandleUpdateMenus(args);
                    break;
                case (uint)CommandBusResponse.UpdateConsoleStatus:
                    HandleUpdateConsoleStatus(args);
                    break;
                case (uint)CommandBusResponse.AddStatusMessage:
                    HandleAddStatusMessage(args);
                    break;
                case (uint)CommandBusResponse.SelectStudents:
                    HandleSelectStudents(args);
                    break;
            }
        }


        /// <summary>
        /// Copies length bytes starting at offset into a new array. A zero length throws
        /// InvalidOperationException, and a range past the end of the buffer throws
        /// ArgumentOutOfRangeException before anything is copied; for a 100-byte buffer and offset
        /// 24, a length of 76 is accepted and 77 is rejected. The bound is the whole array, not the
        /// declared message length, so callers that need that limit check it first, as
        /// HandleUpdateResource does.
        /// </summary>
        [System.CLSCompliant(false)]
        protected byte[] BytesFromResponseBuffer(byte[] responseBuffer, int offset, uint length)
        {
            byte[] resourceBuffer = null;

            if (length != 0)
            {
                // Comparing the uint length with the int difference widens both to long, so an
                // offset beyond the buffer gives a negative bound and is rejected instead of
                // wrapping.
                if (offset < 0 || length > responseBuffer.Length - offset)
                {
                    throw new ArgumentOutOfRangeException("length");
                }
                int resourceIndex = 0;
                resourceBuffer = new byte[length];
                while (length > 0)
                {
                    resourceBuffer[resourceIndex] = responseBuffer[offset];
                    length--;
                    resourceIndex++;
                    offset++;
                }
            }
            else
            {
                throw new InvalidOperationException("resource length is 0");
            }
            return resourceBuffer;
        }

        /// <summary>
        /// Reads a 32-bit offset stored at the given position and returns the NUL-terminated string
        /// it points to. For example, if the word at 44 holds 100 and bytes 100 to 102 are 'P',
        /// 'C', 0, the scan counts 2 bytes and decodes those two.
        /// </summary>
        protected string StringFromResponseBuffer(byte[] responseBuffer, int offset)
        {
            int stringStart = BitConverter.ToInt32(responseBuffer, offset);
            int messageEnd = MessageEnd(responseBuffer);

            int stringLength = 0;
            // An offset of zero or below means no string, and one at or past the message end is
            // ignored; both give String.Empty, as does a string whose first byte is NUL.
            if (stringStart > 0 && stringStart < messageEnd)
            {
                int nullIndex = stringStart;
                // The scan stops at the first NUL or at the message end, so an unterminated string
                // is cut off where the message ends.
                while (nullIndex < messageEnd && responseBuffer[nullIndex] != '\0')
                {
                    nullIndex++;
                    stringLength++;
                }
            }
            if (stringLength == 0)
            {
                return String.Empty;
            }
            else
            {
                string value = UTF8Encoding.Default.GetString(responseBuffer, stringStart, stringLength);
                return value;
            }
        }

        /// <summary>
        /// Returns the declared total length from byte 8, capped at the array size so scans never
        /// index past it; a declared 300 in the 213000-byte buffer gives 300, and a declared 500000
        /// gives 213000.
        /// </summary>
        private static int MessageEnd(byte[] responseBuffer)
        {
            uint messageLength = BitConverter.ToUInt32(responseBuffer, 8);
            return (int)Math.Min((uint)responseBuffer.Length, messageLength);
        }

        /// <summary>
        /// The accessors build a new delegate from a snapshot of the field and retry the
        /// compare-and-swap if another thread changed it in between, so concurrent subscribe and
        /// unsubscribe calls are not lost. The other four events repeat this pattern.
        /// </summary>
        public event StudentListChangedResponseEventHandler StudentListChanged
        {
            add
            {
                StudentListChangedResponseEventHandler newStudentListChangedResponseEventHandlers;
                StudentListChangedResponseEventHandler currentStudentListChangedResponseEventHandlers;
                do
                {
                    currentStudentListChangedResponseEventHandlers = studentListChangedResponseEventHandlers;
                    newStudentListChangedResponseEventHandlers = (StudentListChangedResponseEventHandler)Delegate.Combine(currentStudentListChangedResponseEventHandlers, value);
                } while (Interlocked.CompareExchange(ref studentListChangedResponseEventHandlers, newStudentListChangedResponseEventHandlers, currentStudentListChangedResponseEventHandlers) != currentStudentListChangedResponseEventHandlers);
            }
            remove
            {
                StudentListChangedResponseEventHandler newStudentListChangedResponseEventHandlers;
                StudentListChangedResponseEventHandler currentStudentListChangedResponseEventHandlers;
                do
                {
                    currentStudentListChangedResponseEventHandlers = studentListChangedResponseEventHandlers;
                    newStudentListChangedResponseEventHandlers = (StudentListChangedResponseEventHandler)Delegate.Remove(currentStudentListChangedResponseEventHandlers, value);
                } while (Interlocked.CompareExchange(ref studentListChangedResponseEventHandlers, newStudentListChangedResponseEventHandlers, currentStudentListChangedResponseEventHandlers) != currentStudentListChangedResponseEventHandlers);
            }
        }

        /// <summary>
        /// Invokes the subscribed handlers synchronously on the calling thread; with no subscribers
        /// it does nothing.
        /// </summary>
        public void OnStudentListChanged(StudentListChangedEventArgs args)
        {
            if (studentListChangedResponseEventHandlers != null) studentListChangedResponseEventHandlers(this, args);
        }

        /// <summary>
        /// Finds the student by address, port and machine name, creating one when none matches,
        /// then overwrites every reported field. Only a newly created student is added to
        /// Console.Singleton and reported as Added; updating a known student raises nothing here.
        /// Integer fields sit at offsets 12 through 32, string offsets at 36 through 60, and the
        /// optional state icon is described by the start and length words at 64 and 68.
        /// </summary>
        protected void HandleUpdateStudent(ResponseReceivedEventArgs args)
        {
            bool newStudent = false;

            uint address = BitConverter.ToUInt32(args.Payload, 12);
            uint tcpPort = BitConverter.ToUInt32(args.Payload, 16);
            string machineName = StringFromResponseBuffer(args.Payload, 44);
            Student currentStudent = Console.Singleton.FindStudentByAddressAndPort(address, tcpPort, machineName);

            // Address, port and machine name are written only for a new student; a student that
            // was found keeps the values it already had.
            if (currentStudent == null)
            {
                newStudent = true;
                currentStudent = new Student();
                currentStudent.Address = address;
                currentStudent.TcpPort = tcpPort;
                currentStudent.MachineName = machineName;
            }

            // These fields are overwritten on every update, including with String.Empty when a
            // string offset is zero.
            currentStudent.Channel = BitConverter.ToUInt32(args.Payload, 28);
            currentStudent.State = BitConverter.ToUInt32(args.Payload, 32);
            currentStudent.LoginName = StringFromResponseBuffer(args.Payload, 36);
            currentStudent.StudentName = StringFromResponseBuffer(args.Payload, 40);
            currentStudent.CurrentApplication = StringFromResponseBuffer(args.Payload, 48);
            currentStudent.LastWebsite = StringFromResponseBuffer(args.Payload, 52);
            currentStudent.LastQuestion = StringFromResponseBuffer(args.Payload, 56);
            currentStudent.VersionDisplayString = StringFromResponseBuffer(args.Payload, 60);
            currentStudent.Version = BitConverter.ToUInt32(args.Payload, 20);
            currentStudent.Revision = BitConverter.ToUInt32(args.Payload, 24);

            uint stateIconImageStart = BitConverter.ToUInt32(args.Payload, 64);
            // A start of zero means no icon was sent, and the student's previous StateIconImage is
            // left as it was.
            if (stateIconImageStart != 0)
            {
                uint stateIconImageLength = BitConverter.ToUInt32(args.Payload, 68);
                uint messageEnd = (uint)MessageEnd(args.Payload);
                // Testing the start first keeps the subtraction from wrapping. With a message end
                // of 240, a start of 200 and a length of 50 fails because only 40 bytes remain, so
                // the icon is only logged. The try block below is the else branch, so copying
                // happens only for bounds that passed.
                if (stateIconImageStart > messageEnd || stateIconImageLength > messageEnd - stateIconImageStart)
                {
                    EventLog.EventWrite(EventLevel.Informational, Console.LogCategoryGeneral, String.Format(CultureInfo.CurrentCulture, "Invalid state icon bounds: {0},{1}", stateIconImageStart, stateIconImageLength));
                }
                else
                try
                {
                    byte[] stateIconImageBits = new byte[stateIconImageLength];
                    Array.Copy(args.Payload, stateIconImageStart, stateIconImageBits, 0, (int)stateIconImageLength);

                    currentStudent.StateIconImage = new StateIconImage(stateIconImageBits);
                }
                catch (OverflowException)
                {
                    // The overflow is logged with both values and rethrown, which ends handling of
                    // this message before a new student is added; on the reading thread it also
                    // leaves the read loop, whose finally stops the Finalizer.
                    EventLog.EventWrite(EventLevel.Informational, Console.LogCategoryGeneral, String.Format(CultureInfo.CurrentCulture, "System.OverflowException while processing thumbnailbits: {0},{1}", stateIconImageStart, stateIconImageLength));
                    throw;
                }
            }

            // The new student is added to Console.Singleton before its Added args are queued to
            // the Finalizer.
            if (newStudent)
            {
                Console.Singleton.AddStudent(currentStudent);
                Finalizer.FinalizeResponse(new StudentListChangedEventArgs { Student = currentStudent, Change = StudentListChange.Added });
            }
        }

        /// <summary>
        /// Removes a known student and reports it as Removed; a message naming no known student is
        /// ignored. Here the machine name offset is at 20, not at 44 as in update messages.
        /// </summary>
        protected void HandleRemoveStudent(ResponseReceivedEventArgs args)
        {
            uint address = BitConverter.ToUInt32(args.Payload, 12);
            uint tcpPort = BitConverter.ToUInt32(args.Payload, 16);
            string machineName = StringFromResponseBuffer(args.Payload, 20);

            Student currentStudent = Console.Singleton.FindStudentByAddressAndPort(address, tcpPort, machineName);
            if (currentStudent != null)
            {
                Console.Singleton.RemoveStudent(currentStudent);
                Finalizer.FinalizeResponse(new StudentListChangedEventArgs { Student = currentStudent, Change = StudentListChange.Removed });
            }
        }

        /// <summary>
        /// Replaces a known student's thumbnail with every byte from the start offset at 24 up to
        /// the message end; messages for unknown students are dropped. With a start of 40 and a
        /// message end of 1040, the thumbnail is 1000 bytes, and a start equal to the end gives an
        /// empty array.
        /// </summary>
        protected void HandleStudentThumbnail(ResponseReceivedEventArgs args)
        {
            uint address = BitConverter.ToUInt32(args.Payload, 12);
            uint tcpPort = BitConverter.ToUInt32(args.Payload, 16);
            string machineName = StringFromResponseBuffer(args.Payload, 20);

            Student currentStudent = Console.Singleton.FindStudentByAddressAndPort(address, tcpPort, machineName);
            if (currentStudent != null)
            {
                uint thumbnailStart = BitConverter.ToUInt32(args.Payload, 24);
                uint messageEnd = (uint)MessageEnd(args.Payload);
                // A start past the end would make the length subtraction wrap, so it is logged and
                // the message is skipped.
                if (thumbnailStart > messageEnd)
                {
                    EventLog.EventWrite(EventLevel.Informational, Console.LogCategoryGeneral, String.Format(CultureInfo.CurrentCulture, "Invalid thumbnail offset: {0},{1}", thumbnailStart, messageEnd));
                    return;
                }
                uint thumbnailLength = messageEnd - thumbnailStart;
                try
                {
                    byte[] thumbnailBits = new byte[thumbnailLength];
                    Array.Copy(args.Payload, thumbnailStart, thumbnailBits, 0, (int)thumbnailLength);

                    currentStudent.Thumbnail = new Thumbnail(thumbnailBits);
                }
                catch (OverflowException)
                {
                    // Logged and rethrown, as in HandleUpdateStudent.
                    EventLog.EventWrite(EventLevel.Informational, Console.LogCategoryGeneral, String.Format(CultureInfo.CurrentCulture, "System.OverflowException while processing thumbnailbits: {0},{1}", thumbnailStart, thumbnailLength));
                    throw;
                }
            }
        }

        /// <summary>
        /// Same compare-and-swap accessors as StudentListChanged.
        /// </summary>
        public event UpdateConsoleStatusResponseEventHandler UpdateConsole
        {
            add
            {
                UpdateConsoleStatusResponseEventHandler newUpdateConsoleStatusResponseEventHandlers;
                UpdateConsoleStatusResponseEventHandler currentUpdateConsoleStatusResponseEventHandlers;
                do
                {
                    currentUpdateConsoleStatusResponseEventHandlers = updateConsoleStatusResponseEventHandlers;
                    newUpdateConsoleStatusResponseEventHandlers = (UpdateConsoleStatusResponseEventHandler)Delegate.Combine(currentUpdateConsoleStatusResponseEventHandlers, value);
                } while (Interlocked.CompareExchange(ref updateConsoleStatusResponseEventHandlers, newUpdateConsoleStatusResponseEventHandlers, currentUpdateConsoleStatusResponseEventHandlers) != currentUpdateConsoleStatusResponseEventHandlers);
            }
            remove
            {
                UpdateConsoleStatusResponseEventHandler newUpdateConsoleStatusResponseEventHandlers;
                UpdateConsoleStatusResponseEventHandler currentUpdateConsoleStatusResponseEventHandlers;
                do
                {
                    currentUpdateConsoleStatusResponseEventHandlers = updateConsoleStatusResponseEventHandlers;
                    newUpdateConsoleStatusResponseEventHandlers = (UpdateConsoleStatusResponseEventHandler)Delegate.Remove(currentUpdateConsoleStatusResponseEventHandlers, value);
                } while (Interlocked.CompareExchange(ref updateConsoleStatusResponseEventHandlers, newUpdateConsoleStatusResponseEventHandlers, currentUpdateConsoleStatusResponseEventHandlers) != currentUpdateConsoleStatusResponseEventHandlers);
            }
        }

        public void OnUpdateConsole(UpdateConsoleStatusResponseEventArgs args)
        {
            if (updateConsoleStatusResponseEventHandlers != null) updateConsoleStatusResponseEventHandlers(this, args);
        }

        /// <summary>
        /// Builds console status args from the words at 12, 16, 20 and 24 and hands them to the
        /// Finalizer.
        /// </summary>
        protected void HandleUpdateConsoleStatus(ResponseReceivedEventArgs args)
        {
            UpdateConsoleStatusResponseEventArgs ucsrea = new UpdateConsoleStatusResponseEventArgs();
            // The frame holds the header and four flag words, 28 bytes; other lengths are only
            // logged, and the flags below are still read and finalized.
            uint frameLength = BitConverter.ToUInt32(args.Payload, 8);
            switch (frameLength)
            {
                case 28:
                    break;
                default:
                    // While shutting down, a frame with a wrong length is dropped silently: it is
                    // neither logged nor forwarded.
                    if (ShutdownManager.Singleton.IsShuttingDown) return;
                    EventLog.EventWrite(EventLevel.Informational, Console.LogCategoryGeneral, String.Format(CultureInfo.CurrentCulture, "OnResponseUpdateConsoleStatus -> invalid console status: {0}", frameLength));
                    break;
            }
            ucsrea.RefreshingStudentList = 0 != BitConverter.ToUInt32(args.Payload, 12);
            ucsrea.SelectionChanged = 0 != BitConverter.ToUInt32(args.Payload, 16);
            ucsrea.TeacherState = BitConverter.ToUInt32(args.Payload, 20);
            ucsrea.MachineNamesUnique = 0 != BitConverter.ToUInt32(args.Payload, 24);

            Finalizer.FinalizeResponse(ucsrea);
        }

        /// <summary>
        /// Answers a resource request by completing the pipe command whose counter is at 4 with the
        /// decoded value. The type at 16 and the length at 20 describe bytes that start at 24. Only
        /// String resources are decoded; any other type, a zero length, or a length beyond the
        /// message end completes the command with null.
        /// </summary>
        protected void HandleUpdateResource(Pipe pipe, ResponseReceivedEventArgs args)
        {
            WmsApiResourceType resourceType = (WmsApiResourceType)BitConverter.ToUInt32(args.Payload, 16);
            uint resourceId = BitConverter.ToUInt32(args.Payload, 12);
            uint resourceLength = BitConverter.ToUInt32(args.Payload, 20);
            object resourceValue = null;
            int messageEnd = MessageEnd(args.Payload);
            // The uint length and the int difference compare as long, so a message end below 24
            // makes the right side negative and rejects the resource; with a message end of 40, up
            // to 16 bytes are accepted.
            if (resourceLength != 0 && resourceLength <= messageEnd - 24)
            {
                byte[] resourceBuffer = BytesFromResponseBuffer(args.Payload, 24, resourceLength);
                switch (resourceType)
                {
                    case WmsApiResourceType.String:
                        resourceValue = UTF8Encoding.Default.GetString(resourceBuffer);
                        break;
                }
            }

            // The command is completed on every path, with null when nothing was decoded.
            uint commandId = BitConverter.ToUInt32(args.Payload, 4);
            pipe.CompleteCommand(commandId, resourceValue);
        }

        /// <summary>
        /// Same compare-and-swap accessors as StudentListChanged.
        /// </summary>
        public event SelectStudentsResponseEventHandler SelectStudents
        {
            add
            {
                SelectStudentsResponseEventHandler newSelectStudentsResponseEventHandlers;
                SelectStudentsResponseEventHandler currentSelectStudentsResponseEventHandlers;
                do
                {
                    currentSelectStudentsResponseEventHandlers = selectStudentsResponseEventHandlers;
                    newSelectStudentsResponseEventHandlers = (SelectStudentsResponseEventHandler)Delegate.Combine(currentSelectStudentsResponseEventHandlers, value);
                } while (Interlocked.CompareExchange(ref selectStudentsResponseEventHandlers, newSelectStudentsResponseEventHandlers, currentSelectStudentsResponseEventHandlers) != currentSelectStudentsResponseEventHandlers);
            }
            remove
            {
                SelectStudentsResponseEventHandler newSelectStudentsResponseEventHandlers;
                SelectStudentsResponseEventHandler currentSelectStudentsResponseEventHandlers;
                do
                {
                    currentSelectStudentsResponseEventHandlers = selectStudentsResponseEventHandlers;
                    newSelectStudentsResponseEventHandlers = (SelectStudentsResponseEventHandler)Delegate.Remove(currentSelectStudentsResponseEventHandlers, value);
                } while (Interlocked.CompareExchange(ref selectStudentsResponseEventHandlers, newSelectStudentsResponseEventHandlers, currentSelectStudentsResponseEventHandlers) != currentSelectStudentsResponseEventHandlers);
            }
        }

        public void OnSelectStudents(SelectStudentsResponseEventArgs args)
        {
            if (selectStudentsResponseEventHandlers != null) selectStudentsResponseEventHandlers(this, args);
        }

        /// <summary>
        /// Reports a selection change for a known student, with the selected flag at 20. The lookup
        /// passes an empty machine name, so only the address and port come from the message.
        /// Unknown students are ignored.
        /// </summary>
        protected void HandleSelectStudents(ResponseReceivedEventArgs args)
        {
            uint address = BitConverter.ToUInt32(args.Payload, 12);
            uint tcpPort = BitConverter.ToUInt32(args.Payload, 16);

            Student currentStudent = Console.Singleton.FindStudentByAddressAndPort(address, tcpPort, "");
            if (currentStudent != null)
            {
                SelectStudentsResponseEventArgs ssrea = new SelectStudentsResponseEventArgs { Student = currentStudent };
                ssrea.Selected = 0 != BitConverter.ToUInt32(args.Payload, 20);
                Finalizer.FinalizeResponse(ssrea);
            }
        }

        /// <summary>
        /// Same compare-and-swap accessors as StudentListChanged.
        /// </summary>
        public event UpdateMenusResponseEventHandler UpdateMenus
        {
            add
            {
                UpdateMenusResponseEventHandler newUpdateMenusResponseEventHandlers;
                UpdateMenusResponseEventHandler currentUpdateMenusResponseEventHandlers;
                do
                {
                    currentUpdateMenusResponseEventHandlers = updateMenusResponseEventHandlers;
                    newUpdateMenusResponseEventHandlers = (UpdateMenusResponseEventHandler)Delegate.Combine(currentUpdateMenusResponseEventHandlers, value);
                } while (Interlocked.CompareExchange(ref updateMenusResponseEventHandlers, newUpdateMenusResponseEventHandlers, currentUpdateMenusResponseEventHandlers) != currentUpdateMenusResponseEventHandlers);
            }
            remove
            {
                UpdateMenusResponseEventHandler newUpdateMenusResponseEventHandlers;
                UpdateMenusResponseEventHandler currentUpdateMenusResponseEventHandlers;
                do
                {
                    currentUpdateMenusResponseEventHandlers = updateMenusResponseEventHandlers;
                    newUpdateMenusResponseEventHandlers = (UpdateMenusResponseEventHandler)Delegate.Remove(currentUpdateMenusResponseEventHandlers, value);
                } while (Interlocked.CompareExchange(ref updateMenusResponseEventHandlers, newUpdateMenusResponseEventHandlers, currentUpdateMenusResponseEventHandlers) != currentUpdateMenusResponseEventHandlers);
            }
        }

        public void OnUpdateMenus(UpdateMenusResponseEventArgs args)
        {
            if (updateMenusResponseEventHandlers != null) updateMenusResponseEventHandlers(this, args);
        }

        /// <summary>
        /// Reads consecutive pairs of id and state words from 12 up to the declared length, keeps
        /// the valid ones, and passes the list first to Console.Singleton and then to the
        /// Finalizer. With a declared length of 28, pairs at 12 and 20 are read and the loop stops
        /// at 28.
        /// </summary>
        protected void HandleUpdateMenus(ResponseReceivedEventArgs args)
        {
            UpdateMenusResponseEventArgs umrea = new UpdateMenusResponseEventArgs();
            int currentOffset = 12;       // offset of the first value in the array
            // The loop bound is the raw declared length from byte 8.
            uint payloadEnd = BitConverter.ToUInt32(args.Payload, 8);

            while (payloadEnd > currentOffset)
            {
                MenuItem mi = new MenuItem();
                mi.Id = BitConverter.ToUInt32(args.Payload, currentOffset);

                // Ids of 0 or above 40000 are logged and their whole pair is skipped, so one bad
                // entry does not misalign the rest. During shutdown the whole message is dropped
                // instead, and neither the console nor the Finalizer is updated.
                if (mi.Id == 0 || mi.Id > 40000)
                {
                    if (ShutdownManager.Singleton.IsShuttingDown) return;
                    EventLog.EventWrite(EventLevel.Informational, Console.LogCategoryGeneral, String.Format(CultureInfo.CurrentCulture, "OnResponseUpdateMenus -> invalid menu identifier: {0}", mi.Id));
                    // Skips past both the id and its state word.
                    currentOffset += 4;
                    currentOffset += 4;
                }
                else
                {
                    currentOffset += 4;
                    mi.State = BitConverter.ToUInt32(args.Payload, currentOffset);
                    currentOffset += 4;
                    umrea.MenuItems.Add(mi);
                }
            }
            // Console.Singleton receives the new menu states before the args reach the Finalizer.
            Console.Singleton.UpdateMenus(umrea.MenuItems);
            Finalizer.FinalizeResponse(umrea);
        }

        /// <summary>
        /// Same compare-and-swap accessors as StudentListChanged.
        /// </summary>
        public event AddStatusMessageResponseEventHandler AddStatusMessage
        {
            add
            {
                AddStatusMessageResponseEventHandler newAddStatusMessageResponseEventHandlers;
                AddStatusMessageResponseEventHandler currentAddStatusMessageResponseEventHandlers;
                do
                {
                    currentAddStatusMessageResponseEventHandlers = addStatusMessageResponseEventHandlers;
                    newAddStatusMessageResponseEventHandlers = (AddStatusMessageResponseEventHandler)Delegate.Combine(currentAddStatusMessageResponseEventHandlers, value);
                } while (Interlocked.CompareExchange(ref addStatusMessageResponseEventHandlers, newAddStatusMessageResponseEventHandlers, currentAddStatusMessageResponseEventHandlers) != currentAddStatusMessageResponseEventHandlers);
            }
            remove
            {
                AddStatusMessageResponseEventHandler newAddStatusMessageResponseEventHandlers;
                AddStatusMessageResponseEventHandler currentAddStatusMessageResponseEventHandlers;
                do
                {
                    currentAddStatusMessageResponseEventHandlers = addStatusMessageResponseEventHandlers;
                    newAddStatusMessageResponseEventHandlers = (AddStatusMessageResponseEventHandler)Delegate.Remove(currentAddStatusMessageResponseEventHandlers, value);
                } while (Interlocked.CompareExchange(ref addStatusMessageResponseEventHandlers, newAddStatusMessageResponseEventHandlers, currentAddStatusMessageResponseEventHandlers) != currentAddStatusMessageResponseEventHandlers);
            }
        }

        public void OnAddStatusMessage(AddedStatusMessageEventArgs args)
        {
            if (addStatusMessageResponseEventHandlers != null) addStatusMessageResponseEventHandlers(this, args);
        }

        /// <summary>
        /// The message carries a single string offset at 12; a missing or empty string becomes
        /// String.Empty in the args.
        /// </summary>
        protected void HandleAddStatusMessage(ResponseReceivedEventArgs args)
        {
            AddedStatusMessageEventArgs asmea = new AddedStatusMessageEventArgs();
            asmea.Message = StringFromResponseBuffer(args.Payload, 12);
            Finalizer.FinalizeResponse(asmea);
        }

        /// <summary>
        /// Thread entry point: args must be an object array holding the Pipe, this ResponseManager
        /// and the connected NamedPipeClientStream at indexes 0, 1 and 2. It starts the finalizer
        /// thread, then reads one message at a time into a single buffer and dispatches each one
        /// synchronously. A read failure, a short read or an out-of-range length ends the loop, and
        /// the finally block stops the Finalizer on every exit.
        /// </summary>
        public static void ResponseThreadHandler(object args)
        {
            // The size equals the largest total length accepted below, so a whole message always
            // fits; the same buffer is reused for every message.
            byte[] buffer = new byte[213000];
            int responseHeaderSize = 3 * sizeof(uint);
            object[] threadArgs = args as object[];
            NamedPipeClientStream responsePipe = threadArgs[2] as NamedPipeClientStream;
            ResponseManager responseManager = threadArgs[1] as ResponseManager;
            Pipe pipe = threadArgs[0] as Pipe;

            // Started before the first read; the finally block below calls Stop on the same
            // Finalizer.
            Thread responseManagerFinalizeThread = new Thread(ResponseManagerFinalizer.FinalizeThreadHandler);
            responseManagerFinalizeThread.Start(new object[] { responseManager.Finalizer, responseManager });

            try
            {
                while (responsePipe.IsConnected && responsePipe.CanRead)
                {
                    int readInHeader = 0;
                    // Read may return fewer bytes than requested, so the header is accumulated
                    // until all 12 bytes arrive; a disposed or failing pipe ends the thread.
                    while (readInHeader < responseHeaderSize && responsePipe.IsConnected && responsePipe.CanRead)
                    {
                        try {
                            readInHeader += responsePipe.Read(buffer, readInHeader, responseHeaderSize - readInHeader);
                        }
                        catch (ObjectDisposedException)
                        {
                            return;
                        }
                        catch (IOException)
                        {
                            return;
                        }
                    }
                    // A pipe closed before a whole header came in ends the thread; the buffer
                    // still holds the last message, which must not be handled again.
                    if (readInHeader < responseHeaderSize)
                    {
                        return;
                    }
                    // The length at 8 counts the header too. Totals above the buffer size or below
                    // 12 are logged and end the thread, because the stream can no longer be split
                    // into messages.
                    uint responseLength = BitConverter.ToUInt32(buffer, 8);
                    if (responseLength > 213000)
                    {
                        EventLog.EventWrite(EventLevel.Informational, Console.LogCategoryGeneral, String.Format(CultureInfo.CurrentCulture, "Length on a response packet is too long: {0}", responseLength));
                        return;
                    }
                    if (responseLength < responseHeaderSize)
                    {
                        EventLog.EventWrite(EventLevel.Informational, Console.LogCategoryGeneral, String.Format(CultureInfo.CurrentCulture, "Length on a response packet is too short: {0}", responseLength));
                        return;
                    }
                    // What remains is the body length; for a total of 40 it is 28, read into bytes
                    // 12 through 39 right after the header.
                    responseLength -= (uint)responseHeaderSize;
                    // readInPayload now holds the write position just after the header, and
                    // readInHeader is reused as the count of body bytes read.
                    int readInPayload = readInHeader;
                    readInHeader = 0;
                    while (readInHeader < (int)responseLength && responsePipe.IsConnected && responsePipe.CanRead)
                    {
                        try
                        {
                            readInHeader += responsePipe.Read(buffer, readInPayload + readInHeader, (int)responseLength - readInHeader);
                        }
                        catch (ObjectDisposedException)
                        {
                            return;
                        }
                        catch (IOException)
                        {
                            return;
                        }
                    }
                    // Likewise a message cut short.
                    if (readInHeader < (int)responseLength)
                    {
                        return;
                    }

                    // Length is the body length and PayloadOffset marks where the body starts, but
                    // Payload is the whole buffer, which is why handlers index from the start of
                    // the header.
                    ResponseReceivedEventArgs responseReceivedEventArgs = new ResponseReceivedEventArgs();
                    responseReceivedEventArgs.ResponseCode = BitConverter.ToUInt32(buffer, 0);
                    responseReceivedEventArgs.Id = BitConverter.ToUInt32(buffer, 4);
                    responseReceivedEventArgs.Length = responseLength;
                    responseReceivedEventArgs.Payload = buffer;
                    responseReceivedEventArgs.PayloadOffset = responseHeaderSize;

                    // Handled synchronously, so the next read cannot overwrite the buffer while a
                    // handler is still reading it.
                    responseManager.ResponseReceived(pipe, responseReceivedEventArgs);
                }
            }
            finally
            {
                // Runs on every exit, including returns from the read loops and exceptions thrown
                // by handlers.
                responseManager.Finalizer.Stop();
            }
        }
    }
}
