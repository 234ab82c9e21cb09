/*
 * Defines command objects for the teacher console. Each binds a WmsApiCommand, and optionally a
 * StringTableKey for its menu text, and sends that command through Console.Singleton.CommandPipe
 * when executed. TaskBase carries the menu string and the CanExecute, Execute and
 * CanExecuteChanged members that the ICommand subclasses inherit. CommandTask enables a command
 * only while the pipe is connected and the console reports its menu item enabled; AsyncCommandTask
 * and SyncCommandTask differ in whether they call the async send or the blocking send with a
 * timeout. The remaining classes only choose a command and a menu string in their parameterless
 * constructors.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Security.AccessControl;
using System.Security.Principal;
using IxlaZa.Wms.Teacher.CommandBus;

namespace IxlaZa.Wms.Teacher.ConsoleTask
{
    /// <summary>
    /// Its public members match ICommand, so a derived class that lists ICommand satisfies the
    /// interface with these inherited members.
    /// </summary>
    public class TaskBase
    {
        /// <summary>
        /// Set only through the constructor; tasks built with the parameterless constructor keep
        /// the type's default value.
        /// </summary>
        public StringTableKey MenuString { get; private set; }

        public TaskBase() { }

        public TaskBase(StringTableKey menuString)
        {
            MenuString = menuString;
        }

        /// <summary>
        /// Raises CanExecuteChanged with the task as sender so that bound controls query CanExecute
        /// again; with no subscribers it does nothing.
        /// </summary>
        public void OnCanExecuteChanged()
        {
            if (CanExecuteChanged != null) CanExecuteChanged(this, new EventArgs());
        }

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// A task that overrides neither method can never run and does nothing.
        /// </summary>
        public virtual bool CanExecute(object parameter)
        {
            return false;
        }

        public virtual void Execute(object parameter)
        {
        }
    }

    /// <summary>
    /// Adds the command id and an availability check. Execute is still the inherited no-op, so only
    /// the derived tasks actually send anything.
    /// </summary>
    public class CommandTask : TaskBase
    {
        [System.CLSCompliant(false)]
        protected WmsApiCommand Command { get; set; }

        [System.CLSCompliant(false)]
        public CommandTask(WmsApiCommand command)
        {
            Command = command;
        }

        [System.CLSCompliant(false)]
        public CommandTask(WmsApiCommand command, StringTableKey menuString)
            : base(menuString)
        {
            Command = command;
        }

        /// <summary>
        /// Throws for WmsApiCommand.None instead of returning false; otherwise it returns true only
        /// when the command pipe is connected and the console marks this command's menu item
        /// enabled.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            if (Command == WmsApiCommand.None)
            {
                throw new InvalidOperationException("Base CanExecute called for a command with WmsApiCommand.None");
            }
            return Console.Singleton.CommandPipe.IsConnected && Console.Singleton.IsMenuItemEnabled(Command);
        }
    }

    /// <summary>
    /// Sends its command without waiting for the reply.
    /// </summary>
    public class AsyncCommandTask : CommandTask
    {
        [System.CLSCompliant(false)]
        public AsyncCommandTask(WmsApiCommand command)
            : base(command)
        {
        }

        [System.CLSCompliant(false)]
        public AsyncCommandTask(WmsApiCommand command, StringTableKey menuString)
            : base(command, menuString)
        {
            Command = command;
        }

        /// <summary>
        /// A null parameter sends the command on its own; a list of students is passed with the
        /// command to SelectAndSendCommandAsync; any other parameter type throws ArgumentException.
        /// An empty list is not rejected here.
        /// </summary>
        public override void Execute(object parameter)
        {
            if (Command == WmsApiCommand.None)
            {
                throw new InvalidOperationException("Base Execute called for a command with WmsApiCommand.None");
            }
            if (parameter == null)
            {
                Console.Singleton.CommandPipe.SendCommandAsync((uint)Command);
                return;
            }
            IList<Student> parameterList = parameter as IList<Student>;
            if (parameterList == null)
            {
                throw new ArgumentException("parameter must be a list of students");
            }
            Console.Singleton.CommandPipe.SelectAndSendCommandAsync(parameterList, (uint)Command);
        }
    }

    /// <summary>
    /// The three microphone tasks derive from CheckedAsyncCommandTask and only supply their command
    /// and menu string.
    /// </summary>
    public class EnableTeacherMicBroadcastTask : CheckedAsyncCommandTask, ICommand
    {
        public EnableTeacherMicBroadcastTask() : base(WmsApiCommand.IdmEnableTeacherMicBroadcast, StringTableKey.MenuEnableTeacherMicBroadcast) {}
    }

    public class EnableTeacherMicRCTask : CheckedAsyncCommandTask, ICommand
    {
        public EnableTeacherMicRCTask() : base(WmsApiCommand.IdmEnableTeacherMicRC, StringTableKey.MenuEnableTeacherMicRc) { }
    }

    public class EnableStudentMicRCTask : CheckedAsyncCommandTask, ICommand
    {
        public EnableStudentMicRCTask() : base(WmsApiCommand.IdmEnableStudentMicRC, StringTableKey.MenuEnableStudentMicRc) { }
    }

    /// <summary>
    /// Same parameter handling as AsyncCommandTask, but each send waits up to
    /// Console.DefaultCommandTimeout.
    /// </summary>
    public class SyncCommandTask : CommandTask
    {
        [System.CLSCompliant(false)]
        public SyncCommandTask(WmsApiCommand command)
            : base(command)
        {
        }

        [System.CLSCompliant(false)]
        public SyncCommandTask(WmsApiCommand command, StringTableKey menuString)
            : base(command, menuString)
        {
            Command = command;
        }

        /// <summary>
        /// Null sends the command alone, a student list selects those students first, and anything
        /// else throws.
        /// </summary>
        public override void Execute(object parameter)
        {
            if (Command == WmsApiCommand.None)
            {
                throw new InvalidOperationException("Base Execute called for a command with WmsApiCommand.None");
            }
            if (parameter == null)
            {
                Console.Singleton.CommandPipe.SendCommand((uint)Command, Console.DefaultCommandTimeout);
                return;
            }
            IList<Student> parameterList = parameter as IList<Student>;
            if (parameterList == null)
            {
                throw new ArgumentException("parameter must be a list of students");
            }
            Console.Singleton.CommandPipe.SelectAndSendCommand(parameterList, (uint)Command, Console.DefaultCommandTimeout);
        }
    }

    public class MuteSpeakersTask : SyncCommandTask, ICommand
    {
        public MuteSpeakersTask() : base(WmsApiCommand.IdmMuteSpeakers, StringTableKey.MenuMuteSpeakers) { }
    }

    /// <summary>
    /// Uses the same menu text as MuteSpeakersTask but sends the separate button command.
    /// </summary>
    public class ButtonMuteSpeakersTask : SyncCommandTask, ICommand
    {
        public ButtonMuteSpeakersTask() : base(WmsApiCommand.IdmButtonMute, StringTableKey.MenuMuteSpeakers) { }
    }

    public class UnmuteSpeakersTask : SyncCommandTask, ICommand
    {
        public UnmuteSpeakersTask() : base(WmsApiCommand.IdmUnmuteSpeakers, StringTableKey.MenuUnmuteSpeakers) { }
    }

    /// <summary>
    /// Takes its label from the button entry in the string table rather than from a menu entry.
    /// </summary>
    public class ButtonBlankScreenTask : SyncCommandTask, ICommand
    {
        public ButtonBlankScreenTask() : base(WmsApiCommand.IdmButtonBlankScreen, StringTableKey.ButtonBlankStudentScreen) { }
    }

    public class BlankScreenTask : SyncCommandTask, ICommand
    {
        public BlankScreenTask() : base(WmsApiCommand.IdmBlankScreen, StringTableKey.MenuBlankScreen) { }
    }

    public class UnblankScreenTask : SyncCommandTask, ICommand
    {
        public UnblankScreenTask() : base(WmsApiCommand.IdmUnblankScreen, StringTableKey.MenuUnblankScreen) { }
    }

    /// <summary>
    /// Built without a menu string, so MenuString keeps its default value; UnblankScreenAllTask
    /// below does the same.
    /// </summary>
    public class BlankScreenAllTask : SyncCommandTask, ICommand
    {
        public BlankScreenAllTask() : base(WmsApiCommand.IdmBlankScreenAll) { }
    }

    public class UnblankScreenAllTask : SyncCommandTask, ICommand
    {
        public UnblankScreenAllTask() : base(WmsApiCommand.IdmUnblankScreenAll) { }
    }

    public class ClearBlankScreenMessagesTask : SyncCommandTask, ICommand
    {
        public ClearBlankScreenMessagesTask() : base(WmsApiCommand.IdmClearBlankScreenMessages, StringTableKey.MenuClearBlankScreenMessages) { }
    }

    public class ConfigBlankScreenMessageTask : SyncCommandTask, ICommand
    {
        public ConfigBlankScreenMessageTask() : base(WmsApiCommand.IdmConfigBlankScreenMessage, StringTableKey.MenuConfigBlankScreenMessage) { }
    }

    public class SendFilesToStudentTask : SyncCommandTask, ICommand
    {
        public SendFilesToStudentTask() : base(WmsApiCommand.IdmSendFilesToStudent, StringTableKey.MenuSendFilesToStudent) { }
    }

    public class CollectFilesFromStudentTask : SyncCommandTask, ICommand
    {
        public CollectFilesFromStudentTask() : base(WmsApiCommand.IdmCollectFilesFromStudent, StringTableKey.MenuCollectFilesFromStudent) { }
    }

    public class OpenStudentHomeFolderTask : SyncCommandTask, ICommand
    {
        public OpenStudentHomeFolderTask() : base(WmsApiCommand.IdmOpenStudentHomeFolder, StringTableKey.MenuOpenStudentHomeFolder) { }
    }

    public class CheckForUpdatesTask : SyncCommandTask, ICommand
    {
        public CheckForUpdatesTask() : base(WmsApiCommand.IdmHelpCheckForUpdates, StringTableKey.MenuHelpCheckForUpdates) { }
    }

    public class AskQuestionTask : SyncCommandTask, ICommand
    {
        public AskQuestionTask() : base(WmsApiCommand.IdmAskQuestion, StringTableKey.MenuAskQuestion) { }
    }

    public class CancelQuestionTask : SyncCommandTask, ICommand
    {
        public CancelQuestionTask() : base(WmsApiCommand.IdmCancelQuestion, StringTableKey.MenuCancelQuestion) { }
    }

    public class HelpTutorialsTask : SyncCommandTask, ICommand
    {
        public HelpTutorialsTask() : base(WmsApiCommand.IdmHelpTutorials, StringTableKey.MenuHelpTutorials) { }
    }
    
    public class HelpOnlineSupportTask : SyncCommandTask, ICommand
    {
        public HelpOnlineSupportTask() : base(WmsApiCommand.IdmHelpOnlineSupport, StringTableKey.MenuHelpOnlineSupport) { }
    }

    public class HelpTellAFriendTask : SyncCommandTask, ICommand
    {
        public HelpTellAFriendTask() : base(WmsApiCommand.IdmHelpTellAFriend, StringTableKey.MenuHelpTellAFriend) { }
    }

    public class HelpUsersGuideTask : SyncCommandTask, ICommand
    {
        public HelpUsersGuideTask() : base(WmsApiCommand.IdmHelpUsersGuide, StringTableKey.MenuHelpUsersGuide) { }
    }

    public class HelpIxlaZaProductsTask : SyncCommandTask, ICommand
    {
        public HelpIxlaZaProductsTask() : base(WmsApiCommand.IdmHelpIxlaZaProducts, StringTableKey.MenuHelpIxlazaproducts) { }
    }

    /// <summary>
    /// The co-browse tasks derive from CheckedSyncCommandTask; the button variant shares
    /// MenuCobrowse but sends a different command.
    /// </summary>
    public class CoBrowseTask : CheckedSyncCommandTask, ICommand
    {
        public CoBrowseTask() : base(WmsApiCommand.IdmCoBrowse, StringTableKey.MenuCobrowse) { }
    }

    public class ButtonCoBrowseTask : CheckedSyncCommandTask, ICommand
    {
        public ButtonCoBrowseTask() : base(WmsApiCommand.IdmButtonCoBrowse, StringTableKey.MenuCobrowse) { }
    }
}
