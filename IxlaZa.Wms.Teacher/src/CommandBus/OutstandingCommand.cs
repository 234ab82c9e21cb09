using System;
using System.Threading;

namespace IxlaZa.Wms.Teacher.CommandBus
{
    /// <summary>
    /// Pending request awaiting its reply; Id must equal the command counter that was written in
    /// the header of the request.
    /// </summary>
    public class OutstandingCommand
    {
        /// <summary>
        /// Instantiate a new command, setting the command counter to the specified value
        /// </summary>
        /// <param name="counter"></param>
        [CLSCompliant(false)]
        public OutstandingCommand(UInt32 counter)
        {
            // Auto-reset, so each event releases exactly one waiter and then clears itself.
            this.CompletedEvent = new AutoResetEvent(false);
            this.AbortedEvent = new AutoResetEvent(false);
            this.Id = counter;
        }

        /// <summary>
        /// Command counter associated with this command.  The command counter will appear in any responses
        /// received for the specified command.
        /// </summary>
        [CLSCompliant(false)]
        public UInt32 Id { get; private set; }

        /// <summary>
        /// Return value, the method caller should guarantee that the type embedded into this object is correct
        /// and reasonable.  The caller may cast this object to anything they want.  The pipe will not validate
        /// this value in any way.
        /// </summary>
        public object ReturnValue { get; set; }

        /// <summary>
        /// Grab the completion event.  Users should wait on this event until a value is returned by the pipe system
        /// </summary>
        public AutoResetEvent CompletedEvent { get; private set; }

        /// <summary>
        /// Grab the aborted event.  Users should also wait on this event just the same as the completed event.
        /// When this event is triggered the Wait function will return a WaitResult.Aborted.
        /// </summary>
        public AutoResetEvent AbortedEvent { get; private set; }

        /// <summary>
        /// Waits for completion or abort. Any outcome other than Completed clears ReturnValue, so
        /// callers that cast it after Aborted or Timeout get null.
        /// </summary>
        public WaitResult Wait(int timeout)
        {
            // Index 0 is completion and 1 is abort; if both are set, WaitAny reports the lower
            // index, so completion wins.
            int autoResetEventIndex = WaitHandle.WaitAny(new WaitHandle[] { this.CompletedEvent, this.AbortedEvent }, timeout);
            if (autoResetEventIndex == 0)
            {
                return WaitResult.Completed;
            }
            ReturnValue = null;
            if (autoResetEventIndex == 1)
            {
                return WaitResult.Aborted;
            }
            // WaitAny returned WaitTimeout, since neither event was signalled within timeout.
            return WaitResult.Timeout;
        }
    }
}
