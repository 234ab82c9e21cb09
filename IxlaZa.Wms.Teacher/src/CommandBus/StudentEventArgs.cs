/*
 * Event argument types carrying response data: student list changes, menu updates, selection
 * changes, console status, string tables, status messages and resources.
 * StudentListChangedEventArgs and SelectStudentsResponseEventArgs share the Student property
 * through StudentEventArgs.
 */
using System;
using System.Collections.Generic;

namespace IxlaZa.Wms.Teacher.CommandBus
{
    public class StudentEventArgs : EventArgs
    {
        public Student Student { get; set; }
    }
    public class StudentListChangedEventArgs : StudentEventArgs
    {
        public StudentListChange Change { get; set; }
    }
    public class UpdateMenusResponseEventArgs : EventArgs
    {
        /// <summary>
        /// The list is created with the object and has no setter, so callers fill it in place and
        /// it is never null.
        /// </summary>
        [CLSCompliant(false)]
        protected List<MenuItem> menuItems = new List<MenuItem>();

        [CLSCompliant(false)]
        public List<MenuItem> MenuItems { get { return menuItems; } }
    };

    public class SelectStudentsResponseEventArgs : StudentEventArgs
    {
        public bool Selected { get; set; }
    }

    public class UpdateConsoleStatusResponseEventArgs : EventArgs
    {
        public bool RefreshingStudentList { get; set; }
        public bool SelectionChanged { get; set; }

        [CLSCompliant(false)]
        public UInt32 TeacherState { get; set; }

        public bool MachineNamesUnique { get; set; }
    }
    public class UpdatedStringTableResponseEventArgs : EventArgs
    {
        public Dictionary<StringTableKey, string> UpdatedStrings { get; set; }
    }
    public class AddedStatusMessageEventArgs : EventArgs
    {
        public string Message { get; set; }
    }
    public class UpdateResourceEventArgs : EventArgs
    {
        public bool Found { get; set; }

        /// <summary>
        /// ResourceLength is stored apart from the array, and nothing here checks the two against
        /// each other.
        /// </summary>
        public byte[] Resource { get; set; }

        [CLSCompliant(false)]
        public UInt32 ResourceLength { get; set; }

        [CLSCompliant(false)]
        public UInt32 ResourceId { get; set; }

        [CLSCompliant(false)]
        public WmsApiResourceType ResourceType { get; set; }
    }
}
