using System;
using System.Windows.Threading;
using System.Diagnostics.CodeAnalysis;
using IxlaZa.Wms.Teacher.CommandBus;

namespace IxlaZa.Wms.Teacher
{
    /// <summary>
    /// Raised when the command pipe to the teacher program is lost, so the console can offer to
    /// reconnect.
    /// </summary>
    public delegate void CommandPipeDisconnectedHandler(Object sender, CommandPipeDisconnectedEventArgs e);

    /// <summary>
    /// Carries no data: the event itself tells that the command pipe was lost.
    /// </summary>
    public class CommandPipeDisconnectedEventArgs : EventArgs
    {
    }
}

namespace IxlaZa.Wms.Teacher.CommandBus
{
    /// <summary>
    /// Raised for each response that is read back from the command pipe.
    /// </summary>
    public delegate void ResponseReceivedEventHandler(object sender, ResponseReceivedEventArgs e);
}
