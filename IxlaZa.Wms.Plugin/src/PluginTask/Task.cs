/*
 * Replaces several teacher console tasks with subclasses that wrap the base command in extra work
 * on the plugin's own window. Most overrides show the wait cursor, run the base Execute and any
 * change to the student list inside a delegate given to MainTabControl.ExecuteOnMainThread, then
 * hide the cursor. The view-change tasks wrap that delegate in OnViewChanging and OnViewChanged
 * calls on the shared StudentView, passing the thumbnail size that each class sets in its
 * constructor. These classes live in the plugin namespace, so their simple names win over the
 * teacher's here and in TaskManager. That is how the thumbnail tasks reach the plugin's
 * ChangeToScreenFeedViewTask.
 */
using System;
using System.Windows.Input;

using IxlaZa.Wms.Teacher;
using IxlaZa.Wms.Teacher.CommandBus;
using IxlaZa.Wms.Teacher.ConsoleTask;
using System.Windows.Forms;
using IxlaZa.Wms.Plugin.StudentListView;
using Console = IxlaZa.Wms.Teacher.Console;
using ListView = IxlaZa.Wms.Plugin.StudentListView.ListView;

namespace IxlaZa.Wms.Plugin.PluginTask
{
	// Extend behavior of teacher console commands
	#region Change views

	public class ChangeToSmallThumbnailsViewTask : IxlaZa.Wms.Teacher.ConsoleTask.ChangeToSmallThumbnailsViewTask, ICommand
	{
		/// <summary>
		/// Size handed to OnViewChanged after the switch; the constructor sets 64 by 63 for this
		/// class.
		/// </summary>
		protected int Width { get; set; }
		protected int Height { get; set; }

		public ChangeToSmallThumbnailsViewTask()
		{
			Width = 64;
			Height = 63;
		}

		/// <summary>
		/// If the screen feed menu item is checked, this first runs the registered
		/// ChangeToScreenFeedViewTask. That task reads the item as checked and so calls
		/// ShowRemoteDisplayWindow(false), which leaves the thumbnail view without the remote
		/// display window. The parameter is ignored, and base.Execute always gets null.
		/// </summary>
		public override void Execute(object parameter)
		{
			MainTabControl.Singleton.ShowWaitCursor(true);
			bool hasRemoteView = Console.Singleton.IsMenuItemChecked(WmsApiCommand.IdmViewScreenFeed);
			if (hasRemoteView)
			{
				TaskManager.Singleton.GetTask(typeof(ChangeToScreenFeedViewTask)).Execute(null);
			}
			ListView view = MainTabControl.Singleton.StudentView;
			view.OnViewChanging();
			// The base command and the switch to LargeIcon run together on the UI thread. All four
			// thumbnail tasks use LargeIcon and differ only in the size passed to OnViewChanged.
			Action act = () => {
				base.Execute(null);
				view.View = View.LargeIcon;
			};
			MainTabControl.ExecuteOnMainThread(act, view);
			// Runs on the calling thread once ExecuteOnMainThread returns, with the width and
			// height set by the constructor.
			view.OnViewChanged(Width, Height);
			MainTabControl.Singleton.ShowWaitCursor(false);
		}
	}

	public class ChangeToMediumThumbnailsViewTask : IxlaZa.Wms.Teacher.ConsoleTask.ChangeToMediumThumbnailsViewTask, ICommand
	{
		protected int Width { get; set; }
		protected int Height { get; set; }

		public ChangeToMediumThumbnailsViewTask()
		{
			// Same sequence as the small thumbnail task, with a size of 128 by 111.
			Width = 128;
			Height = 111;
		}

		public override void Execute(object parameter)
		{
			MainTabControl.Singleton.ShowWaitCursor(true);
			ListView view = MainTabControl.Singleton.StudentView;
			bool hasRemoteView = Console.Singleton.IsMenuItemChecked(WmsApiCommand.IdmViewScreenFeed);
			if (hasRemoteView)
			{
				TaskManager.Singleton.GetTask(typeof(ChangeToScreenFeedViewTask)).Execute(null);
			}
			view.OnViewChanging();
			Action act = () =>
			{
				base.Execute(null);
				view.View = View.LargeIcon;
			};
			MainTabControl.ExecuteOnMainThread(act, view);
			view.OnViewChanged(Width, Height);
			MainTabControl.Singleton.ShowWaitCursor(false);
		}
	}

	public class ChangeToLargeThumbnailsViewTask : IxlaZa.Wms.Teacher.ConsoleTask.ChangeToLargeThumbnailsViewTask, ICommand
	{
		protected int Width { get; set; }
		protected int Height { get; set; }

		public ChangeToLargeThumbnailsViewTask()
		{
			// 192 by 159. Widths step by 64 across the four thumbnail tasks: 64, 128, 192, 256.
			Width = 192;
			Height = 159;
		}

		public override void Execute(object parameter)
		{
			MainTabControl.Singleton.ShowWaitCursor(true);
			ListView view = MainTabControl.Singleton.StudentView;
			bool hasRemoteView = Console.Singleton.IsMenuItemChecked(WmsApiCommand.IdmViewScreenFeed);
			if (hasRemoteView)
			{
				TaskManager.Singleton.GetTask(typeof(ChangeToScreenFeedViewTask)).Execute(null);
			}
			view.OnViewChanging();
			Action act = () =>
			{
				base.Execute(null);
				view.View = View.LargeIcon;
			};
			MainTabControl.ExecuteOnMainThread(act, view);
			view.OnViewChanged(Width, Height);
			MainTabControl.Singleton.ShowWaitCursor(false);
		}
	}

	public class ChangeToExtraLargeThumbnailsViewTask : IxlaZa.Wms.Teacher.ConsoleTask.ChangeToExtraLargeThumbnailsViewTask, ICommand
	{
		protected int Width { get; set; }
		protected int Height { get; set; }

		public ChangeToExtraLargeThumbnailsViewTask()
		{
			// 256 by 207, the largest size among these tasks.
			Width = 256;
			Height = 207;
		}

		public override void Execute(object parameter)
		{
			MainTabControl.Singleton.ShowWaitCursor(true);
			ListView view = MainTabControl.Singleton.StudentView;
			bool hasRemoteView = Console.Singleton.IsMenuItemChecked(WmsApiCommand.IdmViewScreenFeed);
			if (hasRemoteView)
			{
				TaskManager.Singleton.GetTask(typeof(ChangeToScreenFeedViewTask)).Execute(null);
			}
			view.OnViewChanging();
			Action act = () =>
			{
				base.Execute(null);
				view.View = View.LargeIcon;
			};
			MainTabControl.ExecuteOnMainThread(act, view);
			view.OnViewChanged(Width, Height);
			MainTabControl.Singleton.ShowWaitCursor(false);
		}
	}

	/// <summary>
	/// Adds only the ICommand declaration to the teacher's class, so it behaves exactly as the base
	/// task.
	/// </summary>
	public class ChangeToBestFitThumbnailsViewTask : IxlaZa.Wms.Teacher.ConsoleTask.ChangeToBestFitThumbnailsViewTask, ICommand
	{
	}

	public class ChangeToDetailsViewTask : IxlaZa.Wms.Teacher.ConsoleTask.ChangeToDetailsViewTask, ICommand
	{
		/// <summary>
		/// Throws ArgumentException for any non-null parameter. Unlike the thumbnail tasks, it
		/// leaves the screen feed alone. It switches the list to Details and passes 0 by 0 to
		/// OnViewChanged instead of a thumbnail size.
		/// </summary>
		public override void Execute(object parameter)
		{
			MainTabControl.Singleton.ShowWaitCursor(true);
			if (parameter != null)
			{
				throw new ArgumentException("parameter must be null");
			}
			ListView view = MainTabControl.Singleton.StudentView;
			view.OnViewChanging();
			Action act = () =>
			{
				base.Execute(parameter);
				view.View = View.Details;
			};
			MainTabControl.ExecuteOnMainThread(act, view);
			view.OnViewChanged(0, 0);
			MainTabControl.Singleton.ShowWaitCursor(false);
		}
	}
	#endregion Change views
	
	#region Base command
	public class RefreshViewTask : IxlaZa.Wms.Teacher.ConsoleTask.RefreshViewTask, ICommand
	{
		/// <summary>
		/// Only wraps the base refresh in the wait cursor. The base runs on the calling thread, not
		/// through ExecuteOnMainThread.
		/// </summary>
		public override void Execute(object parameter)
		{
			MainTabControl.Singleton.ShowWaitCursor(true);
			base.Execute(parameter);
			MainTabControl.Singleton.ShowWaitCursor(false);
		}
	}

	public class ButtonRefreshViewTask : IxlaZa.Wms.Teacher.ConsoleTask.ButtonRefreshViewTask, ICommand
	{
		public override void Execute(object parameter)
		{
			MainTabControl.Singleton.ShowWaitCursor(true);
			base.Execute(parameter);
			MainTabControl.Singleton.ShowWaitCursor(false);
		}
	}

	public class ViewStatusWindowTask : IxlaZa.Wms.Teacher.ConsoleTask.ViewStatusWindowTask, ICommand
	{
		public override void Execute(object parameter)
		{
			MainTabControl.Singleton.ShowWaitCursor(true);
			// enable is the inverse of Checked as it stands before base.Execute: a checked item
			// hides the status window, an unchecked one shows it.
			bool enable = !this.Checked;
			MainTabControl.Singleton.ShowStatusWindow(enable);
			base.Execute(parameter);
			MainTabControl.Singleton.ShowWaitCursor(false);
		}
	}

	public class ShowEnrollmentMessages2Task : IxlaZa.Wms.Teacher.ConsoleTask.ShowEnrollmentMessages2Task, ICommand
	{
		public override void Execute(object parameter)
		{
			MainTabControl.Singleton.ShowWaitCursor(true);
			// Same inversion as the status window task, applied to the enrollment window.
			bool enable = !this.Checked;
			MainTabControl.Singleton.ShowEnrollmentWindow(enable);
			base.Execute(parameter);
			MainTabControl.Singleton.ShowWaitCursor(false);
		}
	}

	public class ChangeToScreenFeedViewTask : IxlaZa.Wms.Teacher.ConsoleTask.ChangeToScreenFeedViewTask, ICommand
	{
		/// <summary>
		/// hasRemoteView is read before the base command runs, and the remote display window is
		/// then set to its inverse: checked hides it, unchecked shows it. The thumbnail tasks call
		/// this only when the item is checked, so from there it hides the window.
		/// </summary>
		public override void Execute(object parameter)
		{
			MainTabControl.Singleton.ShowWaitCursor(true);
			if (parameter != null)
			{
				throw new ArgumentException("parameter must be null");
			}
			bool hasRemoteView = Console.Singleton.IsMenuItemChecked(WmsApiCommand.IdmViewScreenFeed);
			Action act = () =>
			{
				base.Execute(parameter);
			};
			// The delegate is marshalled against the main control itself; the student list is not
			// touched here.
			MainTabControl.ExecuteOnMainThread(act, MainTabControl.Singleton);
			MainTabControl.Singleton.ShowRemoteDisplayWindow(!hasRemoteView);
			MainTabControl.Singleton.ShowWaitCursor(false);
		}
	}
	#endregion Base command

	#region UI Elements
	public class NotImplementedTask : TaskBase, ICommand
	{
		/// <summary>
		/// Never executable: returns false for a null parameter and throws ArgumentException for
		/// anything else.
		/// </summary>
		public override bool CanExecute(object parameter)
		{
			if (parameter != null)
			{
				throw new ArgumentException("parameter must be null", "parameter");
			}

			return false;
		}
	}
	public class AboutBoxTask : TaskBase, ICommand
	{
		public AboutBoxTask() :
			base(StringTableKey.MenuHelpAbout)
		{

		}

		public override bool CanExecute(object parameter)
		{
			return true;
		}

		public override void Execute(object parameter)
		{
			// Declared outside the delegate so the finally block can dispose the dialog created on
			// the UI thread. It stays null, and nothing is disposed, if the delegate never got as
			// far as creating it.
			AboutBox aboutBox = null;
			try
			{
				Action act = () =>
				{
					aboutBox = new AboutBox();
					aboutBox.ShowDialog(MainTabControl.Singleton);
				};
				MainTabControl.ExecuteOnMainThread(act, MainTabControl.Singleton);
			}
			finally
			{
				if (aboutBox != null)
				{
					aboutBox.Dispose();
				}
			}
		}
	}
	#endregion UI Elements

	#region User list control
	public class SelectAllStudentsTask : IxlaZa.Wms.Teacher.ConsoleTask.SelectAllStudentsTask
	{
		/// <summary>
		/// Throws ArgumentException for a non-null parameter, then marks every item in the student
		/// list selected on the UI thread; an empty list leaves nothing to do. Unlike the other
		/// overrides here, it neither shows the wait cursor nor calls base.Execute.
		/// </summary>
		public override void Execute(object parameter)
		{
			if (parameter != null)
			{
				throw new ArgumentException("parameter must be null", "parameter");
			}
			ListView view = MainTabControl.Singleton.StudentView;
			Action act = () =>
			{
				foreach (ListViewItem item in view.Items)
				{
					item.Selected = true;
				}
			};
			MainTabControl.ExecuteOnMainThread(act, view);
		}
	}
	#endregion User list control
}
