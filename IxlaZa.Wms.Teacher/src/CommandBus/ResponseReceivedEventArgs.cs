using System;

namespace IxlaZa.Wms.Teacher.CommandBus
{
    /// <summary>
    /// Parsed response header plus raw payload, raised for each reply read from the pipe.
    /// </summary>
    public class ResponseReceivedEventArgs : EventArgs
    {
        /// <summary>
        /// Code indicating which response is being received
        /// </summary>
        [CLSCompliant(false)]
        public UInt32 ResponseCode { get; set; }

        /// <summary>
        /// Exact same value as the sender's command ID set in the pipe call
        /// </summary>
        [CLSCompliant(false)]
        public UInt32 Id { get; set; }

        /// <summary>
        /// Length of the payload in bytes.
        /// </summary>
        [CLSCompliant(false)]
        public UInt32 Length { get; set; }

        /// <summary>
        /// Buffer holding the binary payload of the response.  The length of this response should be at least as big
        /// as Length - PayloadOffset
        /// </summary>
        public Byte[] Payload { get; set; }

        /// <summary>
        /// Offset from the beginning of the buffer to a uint32 used as a return value on some commands
        /// </summary>
        public int PayloadOffset { get; set; }

    }
}
