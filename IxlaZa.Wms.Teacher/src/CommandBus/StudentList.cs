/*
 * Declares the handler signatures for the command bus response events, each with its own event
 * args type, plus two small result enums.
 */
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using System.Diagnostics.CodeAnalysis;
using IxlaZa.Wms.Teacher.CommandBus;

namespace IxlaZa.Wms.Teacher.CommandBus
{
    public delegate void AddStatusMessageResponseEventHandler(object sender, AddedStatusMessageEventArgs e);
    public delegate void UpdateResourceResponseEventHandler(object sender, UpdateResourceEventArgs e);
    public delegate void UpdateConsoleStatusResponseEventHandler(object sender, UpdateConsoleStatusResponseEventArgs e);
    public delegate void StudentListChangedResponseEventHandler(object sender, StudentListChangedEventArgs e);
    public delegate void UpdateMenusResponseEventHandler(object sender, UpdateMenusResponseEventArgs e);
    public delegate void UpdatedStringTableResponseEventHandler(object sender, UpdatedStringTableResponseEventArgs e);
    public delegate void SelectStudentsResponseEventHandler(object sender, SelectStudentsResponseEventArgs e);

    /// <summary>
    /// Completed is 0, so an unset or default WaitResult reads as Completed, not Timeout.
    /// </summary>
    public enum WaitResult
    {
        Completed,
        Aborted,
        Timeout
    }

    /// <summary>
    /// Added is 0 and is therefore the default value.
    /// </summary>
    public enum StudentListChange
    {
        Added,
        Removed
    }
}
