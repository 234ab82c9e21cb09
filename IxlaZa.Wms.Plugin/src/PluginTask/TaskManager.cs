/*
 * Holds one instance of each listed command type, keyed by the type's simple name, behind a lazily
 * created singleton. Initialize must run once before any GetTask call. It builds every command
 * with Activator.CreateInstance, so each listed type needs a public parameterless constructor.
 * Callers such as the thumbnail view tasks fetch a command by passing its Type, which GetTask
 * reduces to its Name. Uninitialize disposes the commands that implement IDisposable but leaves
 * them in the dictionary.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Reflection;
using IxlaZa.Wms.Teacher.ConsoleTask;

namespace IxlaZa.Wms.Plugin.PluginTask
{
	public sealed class TaskManager
	{
		private static TaskManager singleton;
		/// <summary>
		/// Creates the instance on first read. The constructor throws if an instance already
		/// exists, so once this getter has run, any direct new TaskManager() fails.
		/// </summary>
		public static TaskManager Singleton
		{
			get
			{
				if (singleton == null)
				{
					singleton = new TaskManager();
				}
				return singleton;
			}
		}

		/// <summary>
		/// Keyed by Type.Name without the namespace, so two types with the same simple name share
		/// one slot and the later AddTask wins.
		/// </summary>
		Dictionary<string, ICommand> Tasks = new Dictionary<string, ICommand>();

		#region Construction

		public TaskManager()
		{
			if (singleton != null)
			{
				throw new InvalidOperationException("singleton is not null for TaskManager constructor");
			}
		}

		#endregion Construction

		#region Initialization

		public void Initialize()
		{
			CreateTasks();
		}

		/// <summary>
		/// Entries are disposed but not removed, so Count stays non-zero and a later Initialize
		/// throws from CreateTasks. Null entries fail the IDisposable cast and are skipped.
		/// </summary>
		public void Uninitialize()
		{
			foreach (var task in Tasks)
			{
				var disposable = task.Value as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
		}

		private void CreateTasks()
		{
			// A fresh manager starts empty, so this only trips on a second Initialize, or one
			// after Uninitialize or after a failed earlier run.
			if (Tasks.Count != 0)
			{
				throw new InvalidOperationException("Tasks being created twice in TaskManager");
			}

			// new commands go here:
			AddTask(typeof(ShowTeacherScreenFullScreenTask));
			AddTask(typeof(ShowTeachersScreenWindowedTask));
			AddTask(typeof(StopShowingTeacherScreenTask));
			AddTask(typeof(DrawOnScreenTask));
			AddTask(typeof(ShowStudentScreenToStudentsTask));
			AddTask(typeof(StopShowingStudentTask));
			AddTask(typeof(ChatTask));
			AddTask(typeof(RunProgramOnStudentMachineTask));
			AddTask(typeof(ViewStudentScreenTask));
			AddTask(typeof(RemoteAssistanceTask));
			AddTask(typeof(SendCtrlAltDelTask));
			AddTask(typeof(StopViewingStudentScreenTask));
			AddTask(typeof(CaptureStudentScreenTask));
			AddTask(typeof(ShowStudentsRunningProgramsTask));
			AddTask(typeof(SendStudentAMessageTask));
			AddTask(typeof(BlankScreenTask));
			AddTask(typeof(UnblankScreenTask));
			AddTask(typeof(RunProgramOnStudentMachine2Task));

			// Types declared in this namespace take precedence over those brought in by the using
			// directive for ConsoleTask. Names such as ChangeToSmallThumbnailsViewTask and
			// RefreshViewTask therefore register the plugin's overriding classes, not the
			// teacher's.
			AddTask(typeof(ChangeToSmallThumbnailsViewTask));
			AddTask(typeof(ChangeToMediumThumbnailsViewTask));
			AddTask(typeof(ChangeToLargeThumbnailsViewTask));
			AddTask(typeof(ChangeToExtraLargeThumbnailsViewTask));
			AddTask(typeof(ChangeToBestFitThumbnailsViewTask));
			AddTask(typeof(ChangeToDetailsViewTask));
			AddTask(typeof(SelectAllStudentsTask));
			AddTask(typeof(RefreshViewTask));
			AddTask(typeof(ChangeToScreenFeedViewTask));

			AddTask(typeof(HelpIxlaZaProductsTask));
			AddTask(typeof(HelpTutorialsTask));
			AddTask(typeof(HelpUsersGuideTask));
			AddTask(typeof(HelpOnlineSupportTask));
			AddTask(typeof(CheckForUpdatesTask));
			AddTask(typeof(HelpTellAFriendTask));

			AddTask(typeof(BlockInternetTask));
			AddTask(typeof(ConfigureInternetBlockingTask));
			AddTask(typeof(UnblockInternetTask));
			AddTask(typeof(LimitApplicationsTask));
			AddTask(typeof(ConfigureApplicationLimitingTask));
			AddTask(typeof(RemoveApplicationLimitingTask));

			AddTask(typeof(PowerOffStudentTask));
			AddTask(typeof(RestartStudentTask));
			AddTask(typeof(LogOffStudentTask));
			
			AddTask(typeof(VoteTask));
			AddTask(typeof(TakeTestTask));
			AddTask(typeof(CreateTestTask));
			AddTask(typeof(StudentInternetHistoryTask));
			AddTask(typeof(CoBrowseTask));
			AddTask(typeof(ChooseRandomStudentTask));
			AddTask(typeof(LimitPrintingTask));
			AddTask(typeof(RemovePrintLimitingTask));
			AddTask(typeof(LimitUsbTask));
			AddTask(typeof(RemoveUsbLimitingTask));
			AddTask(typeof(ShowVideoFileTask));
			AddTask(typeof(MuteSpeakersTask));
			AddTask(typeof(UnmuteSpeakersTask));
			AddTask(typeof(ClearDesktopTask));
			AddTask(typeof(ClearStudentQuestionTask));
			AddTask(typeof(StudentKeystrokeHistoryTask));
			AddTask(typeof(ChangeStudentMachineNameTask));
			AddTask(typeof(ChangeStudentChannelTask));
			AddTask(typeof(UpdateIxlaZaOnSelectedStudentTask));
			AddTask(typeof(ShowTeacherScreenDefaultTask));
			AddTask(typeof(OptionsTask));
			AddTask(typeof(ShowEnrollmentMessages2Task));
			AddTask(typeof(ViewStatusWindowTask));
			AddTask(typeof(StudentPropertiesTask));

			AddTask(typeof(ShowDashboardTask));
			AddTask(typeof(MinimizeDashboardTask));
			AddTask(typeof(SetVisibilityTask));
			AddTask(typeof(SetParentWindowTask));
			AddTask(typeof(SetRemoteDisplayWindowTask));

			AddTask(typeof(ResizeWindowTask));

			AddTask(typeof(SelectStudentsTask));
			AddTask(typeof(DeselectAllStudentsTask));
			AddTask(typeof(AboutBoxTask));
			AddTask(typeof(EnableTeacherMicRCTask));
			AddTask(typeof(EnableStudentMicRCTask));
			AddTask(typeof(EnableTeacherMicBroadcastTask));
			AddTask(typeof(GroupLogOnTask));
			AddTask(typeof(CollectFilesFromStudentTask));
			AddTask(typeof(SendFilesToStudentTask));
			AddTask(typeof(ClearBlankScreenMessagesTask));
			AddTask(typeof(ConfigBlankScreenMessageTask));
			AddTask(typeof(PowerOnStudentTask));
			AddTask(typeof(OpenStudentHomeFolderTask));

			AddTask(typeof(ButtonShowStudentScreenToStudents));
			AddTask(typeof(ButtonLimitUsbTask));
			AddTask(typeof(ButtonMuteSpeakersTask));
			AddTask(typeof(ButtonCaptureStudentScreenTask));
			AddTask(typeof(ButtonLimitPrintingTask));
			AddTask(typeof(ButtonCoBrowseTask));
			AddTask(typeof(ButtonOptionsTask));
			AddTask(typeof(ButtonRefreshViewTask));

			AddTask(typeof(ContextAllowListTask));
			AddTask(typeof(ContextBlockAllTask));
			AddTask(typeof(ContextBlockAppsListTask));
			AddTask(typeof(ContextBlockListTask));
			AddTask(typeof(ContextAllowAppsListTask));
			AddTask(typeof(ButtonClearDesktop));
			AddTask(typeof(ButtonRandomStudent));
			AddTask(typeof(ButtonBlankScreenTask));
			AddTask(typeof(ButtonLimitApplicationsTask));

			AddTask(typeof(CreateClassListTask));
			AddTask(typeof(LoadClassListTask));
			AddTask(typeof(DismissCurrentClassTask));
			AddTask(typeof(LoadADClassListTask));
			AddTask(typeof(SaveCurrentClassListTask));
			AddTask(typeof(CompareClassListTask));
			AddTask(typeof(ManageTeachersAssistantTask));
			AddTask(typeof(RemoveStudentsFromClassTask));
			AddTask(typeof(AddSelectedStudentBackIntoClassTask));
			AddTask(typeof(ProfileLoadTask));
			AddTask(typeof(ProfileSaveTask));
			AddTask(typeof(AskQuestionTask));
			AddTask(typeof(CancelQuestionTask));
			AddTask(typeof(ButtonRunProgramOnStudentMachineTask));
		}

		/// <summary>
		/// The indexer overwrites an existing key instead of throwing. A type that does not
		/// implement ICommand is stored as null by the as cast. A type without a public
		/// parameterless constructor makes CreateInstance throw, which aborts the rest of the list
		/// and leaves the entries already added.
		/// </summary>
		private void AddTask(Type task)
		{
			Tasks[task.Name] = Activator.CreateInstance(task) as ICommand;
		}

		#endregion Initialization

		#region Interface

		/// <summary>
		/// Throws KeyNotFoundException for a name never registered, including any call made before
		/// Initialize.
		/// </summary>
		public ICommand GetTask(string key)
		{
			return Tasks[key];
		}

		/// <summary>
		/// Takes MemberInfo so a Type can be passed directly; only its Name is used. For example,
		/// typeof(ChangeToScreenFeedViewTask) looks up the key "ChangeToScreenFeedViewTask".
		/// </summary>
		public ICommand GetTask(MemberInfo task)
		{
			return GetTask(task.Name);
		}

		#endregion Interface
	}
}
