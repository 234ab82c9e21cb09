/*
 * Turns teacher-program commands into task objects. Each class does this in a parameterless
 * constructor: it fixes a WmsApiCommand id, and in all but two cases a StringTableKey, and hands
 * them to SyncCommandTask or CheckedSyncCommandTask. No class here adds a member of its own, so
 * all behaviour comes from those bases. Menu and toolbar forms of one action are separate classes
 * with separate ids. Tasks are reached by type, as ListView fetches SelectStudentsTask through
 * TaskManager.GetTask(typeof(...)), so renaming or merging a class changes what callers must pass.
 */
using System.Windows.Input;
using IxlaZa.Wms.Teacher.CommandBus;

namespace IxlaZa.Wms.Teacher.ConsoleTask
{
    // One task per menu item or toolbar button of the teacher program: each sends its command id
    // and takes its text from the string of the same key.
    public class ShowTeacherScreenFullScreenTask : SyncCommandTask, ICommand
    {
        /// <summary>
        /// Fullscreen, windowed and default are three separate ids and three separate tasks, not
        /// one task with a parameter. The constructor takes no argument that could choose among
        /// them.
        /// </summary>
        public ShowTeacherScreenFullScreenTask() : base(WmsApiCommand.IdmShowTeacherScreenFullScreen, StringTableKey.MenuShowTeacherScreenFullscreen) { }
    }

    /// <summary>
    /// The class name reads Teachers while its id and key read TeacherScreen. Callers that look it
    /// up by type must use the class spelling as written.
    /// </summary>
    public class ShowTeachersScreenWindowedTask : SyncCommandTask, ICommand
    {
        public ShowTeachersScreenWindowedTask() : base(WmsApiCommand.IdmShowTeacherScreenWindowed, StringTableKey.MenuShowTeacherScreenWindowed) { }
    }

    public class ShowTeacherScreenDefaultTask : SyncCommandTask, ICommand
    {
        public ShowTeacherScreenDefaultTask() : base(WmsApiCommand.IdmShowTeacherScreenDefault, StringTableKey.MenuShowTeacherScreenDefault) { }
    }

    public class StopShowingTeacherScreenTask : SyncCommandTask, ICommand
    {
        public StopShowingTeacherScreenTask() : base(WmsApiCommand.IdmStopShowingTeacherScreen, StringTableKey.MenuStopShowingTeacherScreen) { }
    }

    public class DrawOnScreenTask : SyncCommandTask, ICommand
    {
        public DrawOnScreenTask() : base(WmsApiCommand.IdmDrawOnScreen, StringTableKey.MenuDrawOnScreen) { }
    }

    public class ShowStudentScreenToStudentsTask : SyncCommandTask, ICommand
    {
        public ShowStudentScreenToStudentsTask() : base(WmsApiCommand.IdmShowStudentScreenToStudents, StringTableKey.MenuShowStudentScreenToStudents) { }
    }

    /// <summary>
    /// Toolbar form of ShowStudentScreenToStudentsTask. It has its own command id but the same
    /// string key, so the two share their text while their ids differ.
    /// </summary>
    public class ButtonShowStudentScreenToStudents : SyncCommandTask, ICommand
    {
        public ButtonShowStudentScreenToStudents() : base(WmsApiCommand.IdmButtonShowStudentScreenToStudents, StringTableKey.MenuShowStudentScreenToStudents) { }
    }

    public class StopShowingStudentTask : SyncCommandTask, ICommand
    {
        public StopShowingStudentTask() : base(WmsApiCommand.IdmStopShowingStudent, StringTableKey.MenuStopShowingStudent) { }
    }

    /// <summary>
    /// The class name says video file while the id and key say demonstrate send video file. Only
    /// the id and the key reach the base; the class name matters only for lookup by type.
    /// </summary>
    public class ShowVideoFileTask : SyncCommandTask, ICommand
    {
        public ShowVideoFileTask() : base(WmsApiCommand.IdmDemonstrateSendVideoFile, StringTableKey.MenuDemonstrateSendvideofile) { }
    }

    public class ChatTask : SyncCommandTask, ICommand
    {
        public ChatTask() : base(WmsApiCommand.IdmChat, StringTableKey.MenuChat) { }
    }

    public class RunProgramOnStudentMachineTask : SyncCommandTask, ICommand
    {
        /// <summary>
        /// Passes only the command id, so the base constructor overload without a string key is
        /// used. This task and ButtonRunProgramOnStudentMachineTask are the only two here built
        /// that way.
        /// </summary>
        public RunProgramOnStudentMachineTask() : base(WmsApiCommand.IdmRunProgramOnStudentMachine) { }
    }

    /// <summary>
    /// A separate run-program command with its own id and its own key, unlike the two keyless
    /// run-program tasks next to it.
    /// </summary>
    public class RunProgramOnStudentMachine2Task : SyncCommandTask, ICommand
    {
        public RunProgramOnStudentMachine2Task() : base(WmsApiCommand.IdmRunProgramOnStudentMachine2, StringTableKey.MenuRunProgramOnStudentMachine2) { }
    }

    public class ButtonRunProgramOnStudentMachineTask : SyncCommandTask, ICommand
    {
        /// <summary>
        /// Toolbar form of the run-program command. Like RunProgramOnStudentMachineTask it passes
        /// no string key.
        /// </summary>
        public ButtonRunProgramOnStudentMachineTask() : base(WmsApiCommand.IdmButtonRunProgramOnStudentMachine) { }
    }

    public class ViewStudentScreenTask : SyncCommandTask, ICommand
    {
        public ViewStudentScreenTask() : base(WmsApiCommand.IdmViewStudentScreen, StringTableKey.MenuViewStudentScreen) { }
    }

    public class RemoteAssistanceTask : SyncCommandTask, ICommand
    {
        public RemoteAssistanceTask() : base(WmsApiCommand.IdmRemoteAssistance, StringTableKey.MenuRemoteAssistance) { }
    }

    public class SendCtrlAltDelTask : SyncCommandTask, ICommand
    {
        public SendCtrlAltDelTask() : base(WmsApiCommand.IdmSendCtrlAltDel, StringTableKey.MenuSendCtrlAltDel) { }
    }

    public class StopViewingStudentScreenTask : SyncCommandTask, ICommand
    {
        public StopViewingStudentScreenTask() : base(WmsApiCommand.IdmStopViewingStudentScreen, StringTableKey.MenuStopViewingStudentScreen) { }
    }

    public class CaptureStudentScreenTask : SyncCommandTask, ICommand
    {
        public CaptureStudentScreenTask() : base(WmsApiCommand.IdmCaptureStudentScreen, StringTableKey.MenuCaptureStudentScreen) { }
    }

    /// <summary>
    /// Toolbar form of CaptureStudentScreenTask, reusing its MenuCaptureStudentScreen key under its
    /// own button id.
    /// </summary>
    public class ButtonCaptureStudentScreenTask : SyncCommandTask, ICommand
    {
        public ButtonCaptureStudentScreenTask() : base(WmsApiCommand.IdmButtonCaptureStudentScreen, StringTableKey.MenuCaptureStudentScreen) { }
    }

    public class StudentInternetHistoryTask : SyncCommandTask, ICommand
    {
        public StudentInternetHistoryTask() : base(WmsApiCommand.IdmStudentInternetHistory, StringTableKey.MenuStudentInternetHistory) { }
    }

    public class StudentKeystrokeHistoryTask : SyncCommandTask, ICommand
    {
        public StudentKeystrokeHistoryTask() : base(WmsApiCommand.IdmStudentKeystrokeHistory, StringTableKey.MenuStudentKeystrokeHistory) { }
    }

    public class ShowStudentsRunningProgramsTask : SyncCommandTask, ICommand
    {
        public ShowStudentsRunningProgramsTask() : base(WmsApiCommand.IdmShowStudentsRunningPrograms, StringTableKey.MenuShowStudentsRunningPrograms) { }
    }

    public class SendStudentAMessageTask : SyncCommandTask, ICommand
    {
        public SendStudentAMessageTask() : base(WmsApiCommand.IdmSendStudentAMessage, StringTableKey.MenuSendStudentAMessage) { }
    }

    public class ChooseRandomStudentTask : SyncCommandTask, ICommand
    {
        public ChooseRandomStudentTask() : base(WmsApiCommand.IdmChooseRandomStudent, StringTableKey.MenuChooseRandomStudent) { }
    }

    /// <summary>
    /// Shares MenuChooseRandomStudent with ChooseRandomStudentTask under its own button id. Along
    /// with ButtonShowStudentScreenToStudents and ButtonClearDesktop, it is one of three classes
    /// here without the Task suffix, which callers using typeof must match.
    /// </summary>
    public class ButtonRandomStudent : SyncCommandTask, ICommand
    {
        public ButtonRandomStudent() : base(WmsApiCommand.IdmButtonRandomStudent, StringTableKey.MenuChooseRandomStudent) { }
    }

    /// <summary>
    /// Blocking, unblocking and configuring internet access are three ids. None of these tasks
    /// keeps any field recording whether blocking is on.
    /// </summary>
    public class BlockInternetTask : SyncCommandTask, ICommand
    {
        public BlockInternetTask() : base(WmsApiCommand.IdmBlockInternet, StringTableKey.MenuBlockInternet) { }
    }

    public class UnblockInternetTask : SyncCommandTask, ICommand
    {
        public UnblockInternetTask() : base(WmsApiCommand.IdmUnblockInternet, StringTableKey.MenuUnblockInternet) { }
    }

    public class ConfigureInternetBlockingTask : SyncCommandTask, ICommand
    {
        public ConfigureInternetBlockingTask() : base(WmsApiCommand.IdmConfigureInternetBlocking, StringTableKey.MenuConfigureInternetBlocking) { }
    }

    /// <summary>
    /// The three internet Context tasks are plain SyncCommandTask classes. So, unlike the view-mode
    /// tasks further down, they are not of the checked kind.
    /// </summary>
    public class ContextBlockAllTask : SyncCommandTask, ICommand
    {
        public ContextBlockAllTask() : base(WmsApiCommand.IdmContextBlockAll, StringTableKey.MenuContextBlockAll) { }
    }

    public class ContextAllowListTask : SyncCommandTask, ICommand
    {
        public ContextAllowListTask() : base(WmsApiCommand.IdmContextAllowList, StringTableKey.MenuContextAllowList) { }
    }

    public class ContextBlockListTask : SyncCommandTask, ICommand
    {
        public ContextBlockListTask() : base(WmsApiCommand.IdmContextBlockList, StringTableKey.MenuContextBlockList) { }
    }

    public class LimitApplicationsTask : SyncCommandTask, ICommand
    {
        public LimitApplicationsTask() : base(WmsApiCommand.IdmLimitApplications, StringTableKey.MenuLimitApplications) { }
    }

    /// <summary>
    /// Toolbar form of LimitApplicationsTask: same key, its own id.
    /// </summary>
    public class ButtonLimitApplicationsTask : SyncCommandTask, ICommand
    {
        public ButtonLimitApplicationsTask() : base(WmsApiCommand.IdmButtonLimitApplications, StringTableKey.MenuLimitApplications) { }
    }

    public class RemoveApplicationLimitingTask : SyncCommandTask, ICommand
    {
        public RemoveApplicationLimitingTask() : base(WmsApiCommand.IdmRemoveApplicationLimiting, StringTableKey.MenuRemoveApplicationLimiting) { }
    }

    public class ConfigureApplicationLimitingTask : SyncCommandTask, ICommand
    {
        public ConfigureApplicationLimitingTask() : base(WmsApiCommand.IdmConfigureApplicationLimiting, StringTableKey.MenuConfigureApplicationLimiting) { }
    }

    /// <summary>
    /// The two application Context tasks mirror the internet allow-list and block-list tasks above,
    /// with their own ids and keys.
    /// </summary>
    public class ContextAllowAppsListTask : SyncCommandTask, ICommand
    {
        public ContextAllowAppsListTask() : base(WmsApiCommand.IdmContextAllowAppsList, StringTableKey.MenuContextAllowAppsList) { }
    }

    public class ContextBlockAppsListTask : SyncCommandTask, ICommand
    {
        public ContextBlockAppsListTask() : base(WmsApiCommand.IdmContextBlockAppsList, StringTableKey.MenuContextBlockAppsList) { }
    }

    public class ClearDesktopTask : SyncCommandTask, ICommand
    {
        public ClearDesktopTask() : base(WmsApiCommand.IdmClearDesktop, StringTableKey.MenuCleardesktop) { }
    }

    /// <summary>
    /// Toolbar form of ClearDesktopTask, sharing MenuCleardesktop.
    /// </summary>
    public class ButtonClearDesktop : SyncCommandTask, ICommand
    {
        public ButtonClearDesktop() : base(WmsApiCommand.IdmButtonClearDesktop, StringTableKey.MenuCleardesktop) { }
    }

    public class LimitPrintingTask : SyncCommandTask, ICommand
    {
        public LimitPrintingTask() : base(WmsApiCommand.IdmLimitPrinting, StringTableKey.MenuLimitPrinting) { }
    }

    /// <summary>
    /// Toolbar form of LimitPrintingTask: same key, its own id.
    /// </summary>
    public class ButtonLimitPrintingTask : SyncCommandTask, ICommand
    {
        public ButtonLimitPrintingTask() : base(WmsApiCommand.IdmButtonLimitPrinting, StringTableKey.MenuLimitPrinting) { }
    }

    public class RemovePrintLimitingTask : SyncCommandTask, ICommand
    {
        public RemovePrintLimitingTask() : base(WmsApiCommand.IdmRemovePrintLimiting, StringTableKey.MenuRemovePrintLimiting) { }
    }

    public class LimitUsbTask : SyncCommandTask, ICommand
    {
        public LimitUsbTask() : base(WmsApiCommand.IdmLimitUsb, StringTableKey.MenuLimitUsb) { }
    }

    /// <summary>
    /// Toolbar form of LimitUsbTask: same key, its own id.
    /// </summary>
    public class ButtonLimitUsbTask : SyncCommandTask, ICommand
    {
        public ButtonLimitUsbTask() : base(WmsApiCommand.IdmButtonLimitUsb, StringTableKey.MenuLimitUsb) { }
    }

    public class RemoveUsbLimitingTask : SyncCommandTask, ICommand
    {
        public RemoveUsbLimitingTask() : base(WmsApiCommand.IdmRemoveUsbLimiting, StringTableKey.MenuRemoveUsbLimiting) { }
    }

    public class VoteTask : SyncCommandTask, ICommand
    {
        public VoteTask() : base(WmsApiCommand.IdmVote, StringTableKey.MenuVote) { }
    }

    public class TakeTestTask : SyncCommandTask, ICommand
    {
        public TakeTestTask() : base(WmsApiCommand.IdmTakeTest, StringTableKey.MenuTakeTest) { }
    }

    public class CreateTestTask : SyncCommandTask, ICommand
    {
        public CreateTestTask() : base(WmsApiCommand.IdmCreateTest, StringTableKey.MenuCreateTest) { }
    }

    public class ClearStudentQuestionTask : SyncCommandTask, ICommand
    {
        public ClearStudentQuestionTask() : base(WmsApiCommand.IdmClearStudentQuestion, StringTableKey.MenuClearStudentQuestion) { }
    }

    public class CreateClassListTask : SyncCommandTask, ICommand
    {
        public CreateClassListTask() : base(WmsApiCommand.IdmCreateClassList, StringTableKey.MenuCreateClassList) { }
    }

    public class LoadClassListTask : SyncCommandTask, ICommand
    {
        public LoadClassListTask() : base(WmsApiCommand.IdmLoadClassList, StringTableKey.MenuLoadClassList) { }
    }

    public class DismissCurrentClassTask : SyncCommandTask, ICommand
    {
        /// <summary>
        /// The class says DismissCurrentClass, the id says DismissClassList and the key says
        /// DismissClass. The id and key are what the base receives.
        /// </summary>
        public DismissCurrentClassTask() : base(WmsApiCommand.IdmDismissClassList, StringTableKey.MenuDismissClass) { }
    }

    public class LoadADClassListTask : SyncCommandTask, ICommand
    {
        /// <summary>
        /// The id is spelled LoadADClassList and the key MenuLoadAdClassList. They are separate
        /// enum members, so renaming one does not rename the other.
        /// </summary>
        public LoadADClassListTask() : base(WmsApiCommand.IdmLoadADClassList, StringTableKey.MenuLoadAdClassList) { }
    }

    public class SaveCurrentClassListTask : SyncCommandTask, ICommand
    {
        public SaveCurrentClassListTask() : base(WmsApiCommand.IdmSaveCurrentClassList, StringTableKey.MenuSavecurrentclasslist) { }
    }

    public class CompareClassListTask : SyncCommandTask, ICommand
    {
        public CompareClassListTask() : base(WmsApiCommand.IdmCompareClassList, StringTableKey.MenuCompareclasslist) { }
    }

    /// <summary>
    /// Power off, log off, restart and power on are four separate ids. No code in these classes
    /// asks for confirmation or checks the selection before handing off to the base.
    /// </summary>
    public class PowerOffStudentTask : SyncCommandTask, ICommand
    {
        public PowerOffStudentTask() : base(WmsApiCommand.IdmPowerOffStudent, StringTableKey.MenuPowerOffStudent) { }
    }

    public class LogOffStudentTask : SyncCommandTask, ICommand
    {
        public LogOffStudentTask() : base(WmsApiCommand.IdmLogOffStudent, StringTableKey.MenuLogOffStudent) { }
    }

    public class RestartStudentTask : SyncCommandTask, ICommand
    {
        public RestartStudentTask() : base(WmsApiCommand.IdmRestartStudent, StringTableKey.MenuRestartStudent) { }
    }

    public class GroupLogOnTask : SyncCommandTask, ICommand
    {
        public GroupLogOnTask() : base(WmsApiCommand.IdmGroupLogon, StringTableKey.MenuGroupLogon) { }
    }

    public class PowerOnStudentTask : SyncCommandTask, ICommand
    {
        public PowerOnStudentTask() : base(WmsApiCommand.IdmPowerOnStudent, StringTableKey.MenuPowerOnStudent) { }
    }

    public class ChangeStudentMachineNameTask : SyncCommandTask, ICommand
    {
        public ChangeStudentMachineNameTask() : base(WmsApiCommand.IdmChangeStudentMachineName, StringTableKey.MenuChangeStudentMachineName) { }
    }

    public class RemoveStudentsFromClassTask : SyncCommandTask, ICommand
    {
        public RemoveStudentsFromClassTask() : base(WmsApiCommand.IdmRemoveStudentsFromClass, StringTableKey.MenuRemoveStudentsFromClass) { }
    }

    public class AddSelectedStudentBackIntoClassTask : SyncCommandTask, ICommand
    {
        public AddSelectedStudentBackIntoClassTask() : base(WmsApiCommand.IdmAddSelectedStudentBackIntoClass, StringTableKey.MenuAddSelectedStudentBackIntoClass) { }
    }

    /// <summary>
    /// The class name is singular while the id and key are plural. The id decides which command it
    /// is.
    /// </summary>
    public class UpdateIxlaZaOnSelectedStudentTask : SyncCommandTask, ICommand
    {
        public UpdateIxlaZaOnSelectedStudentTask() : base(WmsApiCommand.IdmUpdateIxlaZaOnSelectedStudents, StringTableKey.MenuUpdateIxlazaOnSelectedStudents) { }
    }

    public class OptionsTask : SyncCommandTask, ICommand
    {
        public OptionsTask() : base(WmsApiCommand.IdmOptions, StringTableKey.MenuOptions) { }
    }

    public class ButtonOptionsTask : SyncCommandTask, ICommand
    {
        /// <summary>
        /// Toolbar form of OptionsTask, sharing MenuOptions under its own id.
        /// </summary>
        public ButtonOptionsTask() : base(WmsApiCommand.IdmButtonOptions, StringTableKey.MenuOptions) { }
    }

    public class StudentPropertiesTask : SyncCommandTask, ICommand
    {
        public StudentPropertiesTask() : base(WmsApiCommand.IdmStudentProperties, StringTableKey.MenuStudentProperties) { }
    }

    /// <summary>
    /// Nine tasks derive from CheckedSyncCommandTask rather than SyncCommandTask. They are the
    /// seven view modes starting here, plus the status-window and enrollment-message tasks at the
    /// end.
    /// </summary>
    public class ChangeToSmallThumbnailsViewTask : CheckedSyncCommandTask, ICommand
    {
        public ChangeToSmallThumbnailsViewTask() : base(WmsApiCommand.IdmThumbnailsSmall, StringTableKey.MenuThumbnailsSmall) { }
    }

    public class ChangeToMediumThumbnailsViewTask : CheckedSyncCommandTask, ICommand
    {
        public ChangeToMediumThumbnailsViewTask() : base(WmsApiCommand.IdmThumbnailsMedium, StringTableKey.MenuThumbnailsMedium) { }
    }

    public class ChangeToLargeThumbnailsViewTask : CheckedSyncCommandTask, ICommand
    {
        public ChangeToLargeThumbnailsViewTask() : base(WmsApiCommand.IdmThumbnailsLarge, StringTableKey.MenuThumbnailsLarge) { }
    }

    public class ChangeToExtraLargeThumbnailsViewTask : CheckedSyncCommandTask, ICommand
    {
        public ChangeToExtraLargeThumbnailsViewTask() : base(WmsApiCommand.IdmThumbnailsExtraLarge, StringTableKey.MenuThumbnailsExtraLarge) { }
    }

    public class ChangeToBestFitThumbnailsViewTask : CheckedSyncCommandTask, ICommand
    {
        /// <summary>
        /// Best fit is a command id like the fixed sizes. No size is worked out in this class.
        /// </summary>
        public ChangeToBestFitThumbnailsViewTask() : base(WmsApiCommand.IdmThumbnailsBestFit, StringTableKey.MenuThumbnailsBestFit) { }
    }

    public class ChangeToDetailsViewTask : CheckedSyncCommandTask, ICommand
    {
        /// <summary>
        /// Details is one of the seven checked view-mode tasks, alongside the five thumbnail sizes
        /// and screen feed.
        /// </summary>
        public ChangeToDetailsViewTask() : base(WmsApiCommand.IdmViewDetails, StringTableKey.MenuViewDetails) { }
    }

    public class ChangeToScreenFeedViewTask : CheckedSyncCommandTask, ICommand
    {
        public ChangeToScreenFeedViewTask() : base(WmsApiCommand.IdmViewScreenFeed, StringTableKey.MenuViewScreenfeed) { }
    }

    /// <summary>
    /// Refresh sits among the view tasks but is a plain SyncCommandTask, so it is not of the
    /// checked kind.
    /// </summary>
    public class RefreshViewTask : SyncCommandTask, ICommand
    {
        public RefreshViewTask() : base(WmsApiCommand.IdmRefresh, StringTableKey.MenuRefresh) { }
    }

    public class ButtonRefreshViewTask : SyncCommandTask, ICommand
    {
        /// <summary>
        /// Toolbar form of RefreshViewTask, sharing MenuRefresh under its own id.
        /// </summary>
        public ButtonRefreshViewTask() : base(WmsApiCommand.IdmButtonRefresh, StringTableKey.MenuRefresh) { }
    }

    /// <summary>
    /// Checked like the view modes, though it names the status window rather than a view of the
    /// student list.
    /// </summary>
    public class ViewStatusWindowTask : CheckedSyncCommandTask, ICommand
    {
        public ViewStatusWindowTask() : base(WmsApiCommand.IdmViewStatusWindow, StringTableKey.MenuViewStatusWindow) { }
    }

    public class ShowEnrollmentMessages2Task : CheckedSyncCommandTask, ICommand
    {
        /// <summary>
        /// The 2 is part of the class name, the id and the key as written. This task is checked
        /// like ViewStatusWindowTask.
        /// </summary>
        public ShowEnrollmentMessages2Task() : base(WmsApiCommand.IdmShowEnrollmentMessages2, StringTableKey.MenuShowenrollmentmessages2) { }
    }
}
