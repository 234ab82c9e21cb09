namespace IxlaZa.Wms.Teacher.ConsoleTask
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Input;
    using IxlaZa.Wms.Teacher.CommandBus;
    using Console = IxlaZa.Wms.Teacher.Console;

    #region MessageTask

    /// <summary>
    /// Raw WPARAM and LPARAM values; both stay 0 unless set, so an empty instance still satisfies
    /// Execute.
    /// </summary>
    public class MessageTaskArgs
    {
        [CLSCompliant(false)]
        public uint Wparam { get; set; }
        [CLSCompliant(false)]
        public uint Lparam { get; set; }
    }

    // A command that sends a message to the teacher console and waits up to the default command timeout.
    // Passes optional WPARAM and LPARAM arguments.
    public class SendMessageTask : TaskBase
    {
        // Teacher console message ID.
        [CLSCompliant(false)]
        protected WmsApiMessage Message { get; set; }

        [CLSCompliant(false)]
        public SendMessageTask(WmsApiMessage message)
        {
            Message = message;
        }

        public override bool CanExecute(object parameter)
        {
            return Console.Singleton.CommandPipe.IsConnected;
        }

        public override void Execute(object parameter)
        {
            // A MessageTaskArgs instance is always required, even when the message takes no
            // arguments.
            var args = parameter as MessageTaskArgs;
            if (args == null)
            {
                throw new ArgumentException("parameter must be a MessageTaskArgs");
            }
            // Blocks until the console answers or the default command timeout runs out.
            Console.Singleton.CommandPipe.SendMessage((uint)Message, args.Wparam, args.Lparam, Console.DefaultCommandTimeout);
        }

    }

    // A command that posts a message to the teacher console.
    // Passes optional WPARAM and LPARAM arguments.
    public class PostMessageTask : TaskBase
    {
        // Teacher console message ID.
        [CLSCompliant(false)]
        protected WmsApiMessage Message { get; set; }

        [CLSCompliant(false)]
        public PostMessageTask(WmsApiMessage message)
        {
            Message = message;
        }

        public override bool CanExecute(object parameter)
        {
            return Console.Singleton.CommandPipe.IsConnected;
        }

        public override void Execute(object parameter)
        {
            var args = parameter as MessageTaskArgs;
            if (args == null)
            {
                throw new ArgumentException("parameter must be a MessageTaskArgs");
            }
            // Returns without waiting for the console to handle the message, so no timeout is
            // passed.
            Console.Singleton.CommandPipe.PostMessage((uint)Message, args.Wparam, args.Lparam);
        }
    }

    #endregion

    #region SelectStudentTask

    // Base class for commands that select a list of students.
    public class SelectStudentsTaskBase : TaskBase
    {
        public SelectStudentsTaskBase()
        {
        }

        public SelectStudentsTaskBase(StringTableKey key)
            : base(key)
        {
        }

        /// <summary>
        /// Always enabled, even while the pipe is disconnected; subclasses narrow this.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            return true;
        }

        public override void Execute(object parameter)
        {
            // Any other parameter type, including an array of Student, ends in the exception
            // below.
            IList<Student> selectedStudents = parameter as IList<Student>;
            if (selectedStudents == null)
            {
                throw new NullReferenceException("students is null");
            }
            // An empty list leaves no student selected, which DeselectAllStudentsTask relies on.
            Console.Singleton.CommandPipe.SelectItems(selectedStudents);
        }
    }

    // Select the students passed in by the parameter.
    public class SelectStudentsTask : SelectStudentsTaskBase, ICommand
    {
        public override void Execute(object parameter)
        {
            base.Execute(parameter);
        }
    }

    // Select students task using an existing CommandTask menu item resource.
    // Difference is that the students list is determined internally vs passed in.
    public class SelectAllStudentsTask : SelectStudentsTaskBase, ICommand
    {
        public SelectAllStudentsTask()
            : base(StringTableKey.MenuSelectAll)
        {
        }

        public override bool CanExecute(object parameter)
        {
            // Follows the console's own Select All menu item, so this stays disabled whenever the
            // console disables it.
            return Console.Singleton.CommandPipe.IsConnected && Console.Singleton.IsMenuItemEnabled(WmsApiCommand.IdmSelectAll);
        }

        public override void Execute(object parameter)
        {
            // A fresh list per call, filled with the current students, so the parameter is
            // ignored.
            List<Student> students = new List<Student>();
            Console.Singleton.CopyStudentsToList(students);
            base.Execute(students);
        }
    }

    // Deselect all students by selecting an empty list.
    // Difference is that the students list is determined internally vs passed in.
    public class DeselectAllStudentsTask : SelectStudentsTaskBase, ICommand
    {
        public override void Execute(object parameter)
        {
            // The parameter is ignored; passing an empty list clears the selection.
            List<Student> students = new List<Student>();
            base.Execute(students);
        }
    }

    #endregion

    // Shows or hides the console according to the bool parameter.
    public class SetVisibilityTask : TaskBase, ICommand
    {
        public SetVisibilityTask()
        {
        }

        public override bool CanExecute(object parameter)
        {
            return true;
        }

        public override void Execute(object parameter)
        {
            // A null or non-bool parameter makes show null, and show.Value then throws
            // InvalidOperationException.
            bool? show = parameter as bool?;
            Console.Singleton.CommandPipe.SetVisibility(show.Value);
        }
    }

    public class ChangeStudentChannelTask : SyncCommandTask, ICommand
    {
        public ChangeStudentChannelTask()
            : base(WmsApiCommand.IdmChangeStudentChannel, StringTableKey.MenuChangeStudentChannel)
        {
        }
    }
}
