using IxlaZa.Wms.Teacher.CommandBus;
using Utils.Windows;

namespace IxlaZa.Wms.Teacher.CommandBus
{
    /// <summary>
    /// Each handler below matches one kind of response from the teacher program, from status
    /// messages to resource, console-status, student-list, menu, string-table and selection
    /// updates. Subscribers should expect calls that are not on the UI thread.
    /// </summary>
    public delegate void AddStatusMessageResponseEventHandler(object sender, AddedStatusMessageEventArgs e);
    public delegate void UpdateResourceResponseEventHandler(object sender, UpdateResourceEventArgs e);
    public delegate void UpdateConsoleStatusResponseEventHandler(object sender, UpdateConsoleStatusResponseEventArgs e);
    public delegate void StudentListChangedResponseEventHandler(object sender, StudentListChangedEventArgs e);
    public delegate void UpdateMenusResponseEventHandler(object sender, UpdateMenusResponseEventArgs e);
    public delegate void UpdatedStringTableResponseEventHandler(object sender, UpdatedStringTableResponseEventArgs e);
    public delegate void SelectStudentsResponseEventHandler(object sender, SelectStudentsResponseEventArgs e);
}
