using System.Threading;
using System.Windows;
using System.Windows.Threading;
using System.Diagnostics.CodeAnalysis;
using IxlaZa.Wms.Teacher.CommandBus; 
using Utils.Windows;


namespace IxlaZa.Wms.Teacher.CommandBus
{
    /// <summary>
    /// Result of waiting on a pipe reply: Completed when it arrived, Aborted when the wait was cut
    /// short, and Timeout when time ran out.
    /// </summary>
    public enum WaitResult
    {
        Completed,
        Aborted,
        Timeout
    }

    /// <summary>
    /// Tells list subscribers whether a student was added or removed. An update to an existing
    /// student is not one of these values.
    /// </summary>
    public enum StudentListChange
    {
        Added,
        Removed
    }


}
