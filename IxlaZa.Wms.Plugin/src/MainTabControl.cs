using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Threading;
using Microsoft.SharedComputing.Utils;
using IxlaZa.Wms;
using IxlaZa.Wms.Teacher;
using IxlaZa.Wms.Plugin.Menu;
using IxlaZa.Wms.Plugin.PluginTask;
using System.Windows.Forms;
using IxlaZa.Wms.Teacher.ConsoleTask;
using Console = IxlaZa.Wms.Teacher.Console;
using ICommand = System.Windows.Input.ICommand;

namespace IxlaZa.Wms.Plugin
{
  /// <summary>
  /// Summary description for MainTabControl.
  /// </summary>
  public partial class MainTabControl : UserControl
  {
    private static MainTabControl singleton;

    /// <summary>
    /// The wait after a successful load call is polled in these steps, so it lasts at most 500 ms *
    /// 6 = 3 seconds.
    /// </summary>
    private static int ReconnectConsoleDelay = 500;
    private static int ReconnectConsoleDelayMultiplier = 6;
    

    /// <summary>
    /// Returns the singleton instance of the MainTabControl
    /// </summary>
    public static MainTabControl Singleton
    {
      // The instance is created on first access only when none has been constructed yet.
      get
      {
        if (singleton == null)
        {
          singleton = new MainTabControl();
        }
        return singleton;
      }
    }

    /// <summary>
    /// Constructs a new MainTabControl
    /// </summary>
    public MainTabControl()
    {
      // Only one instance may exist, and a second construction throws. The instance stores itself
      // before InitializeComponent, so the Singleton getter returns a designer- or form-created
      // instance instead of making another.
      if (singleton != null)
      {
        throw new InvalidOperationException("singleton is not null for MainTabControl constructor");
      }
      singleton = this;

      ConsoleLoadCount = 0;

      this.InitializeComponent();

      if (!DesignMode)
      {
        // The creating thread owns this control's handles and is the thread that
        // ExecuteOnMainThread marshals to for it.
        EventLog.EventWrite(EventLevel.Informational, -2147418112, String.Format(CultureInfo.CurrentCulture, "MainTabControl created on thread {0}", Thread.CurrentThread.ManagedThreadId));
        
        Load += this.MainTabControl_Load;

        // Respond to resizes to resize our full window display as well as
        // adjusting our top/bottom displays
        ContentSplitter.Resize += new EventHandler(ContentSplitter_Resize);
        // A splitter move resizes the panes the same way as a size change does.
        ContentSplitter.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.ContentSplitter_Resize);
      }
    }

    /// <summary>
    /// sets the custom font for all controls
    /// SetFont() is used on creation of controls in reconnect and on reconnect
    /// Put everything that could get created in a reconnect in here
    /// </summary>
    protected void SetFont()
    {
      Action action = (delegate()
        {
          // SetFont runs again after every connect, when the menus and toolbar are set up again;
          // the font is made once and shared by them all.
          if (CustomFont == null)
          {
            CustomFont = new System.Drawing.Font("Segoe UI", 9);
          }

          this.Font = CustomFont;
          StudentView.Font = CustomFont;
          RemoteDisplayWindow.Font = CustomFont;
          MainMenu.Font = CustomFont;
          IxlaZa.Wms.Plugin.Menu.ListViewContextMenu.ContextMenuStrip.Font = CustomFont;
          IxlaZa.Wms.Plugin.Menu.MainMenu.AdministerMenu.Font = CustomFont;
          IxlaZa.Wms.Plugin.Menu.MainMenu.DemonstrateMenu.Font = CustomFont;
          IxlaZa.Wms.Plugin.Menu.MainMenu.HelpMenu.Font = CustomFont;
          IxlaZa.Wms.Plugin.Menu.MainMenu.MonitorMenu.Font = CustomFont;
          IxlaZa.Wms.Plugin.Menu.MainMenu.RestrictMenu.Font = CustomFont;
          IxlaZa.Wms.Plugin.Menu.MainMenu.ViewMenu.Font = CustomFont;
          Toolbar.Font = CustomFont;
          IxlaZa.Wms.Plugin.Menu.ToolbarMenu.AssistMenu.Font = CustomFont;
          IxlaZa.Wms.Plugin.Menu.ToolbarMenu.BlankScreenMenu.Font = CustomFont;
          IxlaZa.Wms.Plugin.Menu.ToolbarMenu.FileXferMenu.Font = CustomFont;
          IxlaZa.Wms.Plugin.Menu.ToolbarMenu.LimitAppsMenu.Font = CustomFont;
          IxlaZa.Wms.Plugin.Menu.ToolbarMenu.LimitWebMenu.Font = CustomFont;
          IxlaZa.Wms.Plugin.Menu.ToolbarMenu.PowerOffMenu.Font = CustomFont;
          IxlaZa.Wms.Plugin.Menu.ToolbarMenu.SendStudentAMessageMenu.Font = CustomFont;
          IxlaZa.Wms.Plugin.Menu.ToolbarMenu.ShowMenu.Font = CustomFont;
          IxlaZa.Wms.Plugin.Menu.ToolbarMenu.TestingMenu.Font = CustomFont;
          IxlaZa.Wms.Plugin.Menu.ToolbarMenu.ClassListMenu.Font = CustomFont;
          StatusView.Font = CustomFont;
          
        });
      ExecuteOnMainThread(action,this);
    }

    #region UI and Layout Methods

    /// <summary>
    /// Resizes all our child controls that are currently visible to match
    /// as closely as possible the size of our control.
    /// </summary>
    protected void ResizeChildren()
    {
      // Layout is suspended so the three size changes do not each trigger a layout pass.
      StudentView.SuspendLayout();
      StatusView.SuspendLayout();
      RemoteDisplayWindow.SuspendLayout();

      StudentView.Size = ContentSplitter.Panel1.ClientSize;
      // The menu and toolbar sit above the list in the same panel, so their heights plus a 5 pixel
      // gap are subtracted. A 411 pixel panel with a 24 pixel menu and a 25 pixel toolbar leaves
      // 411 - 54 = 357.
      StudentView.Height -= (MainMenu.Height + Toolbar.Height + 5);
      // The remote display takes the list's place and size, because only one of the two is visible
      // at a time.
      RemoteDisplayWindow.Size = StudentView.Size;

      // The status view fills the whole lower panel.
      StatusView.Size = ContentSplitter.Panel2.ClientSize;

      RemoteDisplayWindow.ResumeLayout();
      StudentView.ResumeLayout();
      StatusView.ResumeLayout();

      // The console is told the new size only when the task reports that it can run.
      if (TaskManager.Singleton.GetTask(typeof(ResizeWindowTask)).CanExecute(null))
      {
        // Lparam packs the size with height in the high 16 bits and width in the low 16 bits. A
        // 1020 by 362 window gives 362 * 65536 + 1020 = 23725052. Each dimension has to stay below
        // 65536 to keep its own half.
        TaskManager.Singleton.GetTask(typeof(ResizeWindowTask)).Execute(new MessageTaskArgs
        {
          Wparam = 0,
          Lparam = (uint)((RemoteDisplayWindow.Height << 16) | RemoteDisplayWindow.Width)
        });
      }
    }

    /// <summary>
    /// Respond to a resize event of our control.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void ContentSplitter_Resize(object sender, EventArgs e)
    {
      this.ResizeChildren();
    }

    /// <summary>
    /// The control that the console will write into
    /// </summary>
    public Control RemoteDisplayWindow
    {
      get { return remoteDisplayWindow; }
    }
    /// <summary>
    /// the handle of the RemoteDisplayWindow control
    /// </summary>
    public IntPtr RemoteDisplayWindowHandle { get; set; }

    /// <summary>
    /// The control that will display the students in the class
    /// </summary>
    public IxlaZa.Wms.Plugin.StudentListView.ListView StudentView
    {
      get { return studentListView; }
    }

    /// <summary>
    /// The control that will display the status messages in the class
    /// </summary>
    public IxlaZa.Wms.Plugin.StatusView.List StatusView
    {
      get { return statusListView; }
    }

    /// <summary>
    /// the main menu control
    /// </summary>
    public MenuStrip MainMenu
    {
      get { return mainMenu; }
    }

    /// <summary>
    /// the toolbar control
    /// </summary>
    public ToolStrip Toolbar
    {
      get { return toolbar; }
    }

    protected Font CustomFont { get; set; }
    #endregion

    #region Menu Initialization

    protected void InitializeMainMenu()
    {
      mainMenu.Items.Add(IxlaZa.Wms.Plugin.Menu.MainMenu.DemonstrateMenu);
      mainMenu.Items.Add(IxlaZa.Wms.Plugin.Menu.MainMenu.MonitorMenu);
      mainMenu.Items.Add(IxlaZa.Wms.Plugin.Menu.MainMenu.RestrictMenu);
      mainMenu.Items.Add(IxlaZa.Wms.Plugin.Menu.MainMenu.AdministerMenu);
      mainMenu.Items.Add(IxlaZa.Wms.Plugin.Menu.MainMenu.ViewMenu);
      mainMenu.Items.Add(IxlaZa.Wms.Plugin.Menu.MainMenu.HelpMenu);

      StudentView.ContextMenuStrip = IxlaZa.Wms.Plugin.Menu.ListViewContextMenu.ContextMenuStrip;
    }

    protected void InitializeToolbarMenu()
    {
      // All tooltip texts come from one string table entry split on '|'. The indices below are
      // positions in that entry, not toolbar order. The entry needs at least 31 parts because
      // index 30 is read.
      string[] toolTips = Console.Singleton.GetString(StringTableKey.ToolbarButtonStrings).Split(new char[] { '|' });

      btnShowTeacherScreen.Image = IxlaZa.Wms.Plugin.Menu.ToolbarMenu.ShowTeacherScreen;
      btnShowTeacherScreen.Text = toolTips[1];
      btnShowTeacherScreen.DropDown = IxlaZa.Wms.Plugin.Menu.ToolbarMenu.ShowMenu;
      // Each dropdown button hooks both handlers, so item tooltips are off only while one of these
      // dropdowns is open.
      btnShowTeacherScreen.DropDownClosed += Toolbar_DropDownClosed;
      btnShowTeacherScreen.DropDownOpening += Toolbar_DropDownOpening;

      btnShowStudentScreenToStudents.Image = IxlaZa.Wms.Plugin.Menu.ToolbarMenu.ShowStudentScreenToStudents;
      // Plain buttons carry their task in Tag. Dropdown buttons get a menu instead and no task.
      btnShowStudentScreenToStudents.Tag = TaskManager.Singleton.GetTask(typeof(ButtonShowStudentScreenToStudents));
      btnShowStudentScreenToStudents.Text = toolTips[2];
      btnShowStudentScreenToStudents.CheckOnClick = true;

      btnVote.Image = IxlaZa.Wms.Plugin.Menu.ToolbarMenu.Vote;
      btnVote.Tag = TaskManager.Singleton.GetTask(typeof(VoteTask));
      btnVote.Text = toolTips[3];
      
      btnTesting.Image = IxlaZa.Wms.Plugin.Menu.ToolbarMenu.Testing;
      btnTesting.ToolTipText = toolTips[21];
      btnTesting.DropDown = IxlaZa.Wms.Plugin.Menu.ToolbarMenu.TestingMenu;
      btnTesting.DropDownClosed += Toolbar_DropDownClosed;
      btnTesting.DropDownOpening += Toolbar_DropDownOpening;

      btnView.Image = IxlaZa.Wms.Plugin.Menu.ToolbarMenu.View;
      btnView.ToolTipText = toolTips[6];
      btnView.DropDown = IxlaZa.Wms.Plugin.Menu.ToolbarMenu.ViewMenu;
      btnView.DropDownClosed += Toolbar_DropDownClosed;
      btnView.DropDownOpening += Toolbar_DropDownOpening;

      btnControl.Image = IxlaZa.Wms.Plugin.Menu.ToolbarMenu.Control;
      btnControl.ToolTipText = toolTips[5];
      btnControl.DropDown = IxlaZa.Wms.Plugin.Menu.ToolbarMenu.ControlMenu;
      btnControl.DropDownClosed += Toolbar_DropDownClosed;
      btnControl.DropDownOpening += Toolbar_DropDownOpening;

      btnRunProgramOnStudentMachine.Image = IxlaZa.Wms.Plugin.Menu.ToolbarMenu.RunProgramOnStudentMachine;
      btnRunProgramOnStudentMachine.Tag = TaskManager.Singleton.GetTask(typeof(ButtonRunProgramOnStudentMachineTask));
      btnRunProgramOnStudentMachine.Text = toolTips[4];

      btnCaptureStudentScreen.Image = IxlaZa.Wms.Plugin.Menu.ToolbarMenu.CaptureStudentScreen;
      btnCaptureStudentScreen.Tag = TaskManager.Singleton.GetTask(typeof(ButtonCaptureStudentScreenTask));
      btnCaptureStudentScreen.Text = toolTips[7];
      btnCaptureStudentScreen.CheckOnClick = true;

      btnSendStudentAMessage.Image = IxlaZa.Wms.Plugin.Menu.ToolbarMenu.SendStudentAMessage;
      btnSendStudentAMessage.Text = toolTips[8];
      btnSendStudentAMessage.DropDown = IxlaZa.Wms.Plugin.Menu.ToolbarMenu.SendStudentAMessageMenu;
      btnSendStudentAMessage.DropDownClosed += Toolbar_DropDownClosed;
      btnSendStudentAMessage.DropDownOpening += Toolbar_DropDownOpening;

      btnBlankScreen.Image = IxlaZa.Wms.Plugin.Menu.ToolbarMenu.BlankScreen;
      btnBlankScreen.Text = toolTips[9];
      btnBlankScreen.DropDown = IxlaZa.Wms.Plugin.Menu.ToolbarMenu.BlankScreenMenu;
      btnBlankScreen.DropDownClosed += Toolbar_DropDownClosed;
      btnBlankScreen.DropDownOpening += Toolbar_DropDownOpening;

      btnLimitWeb.Image = IxlaZa.Wms.Plugin.Menu.ToolbarMenu.BlockInternet;
      btnLimitWeb.Text = toolTips[10];
      btnLimitWeb.DropDown = IxlaZa.Wms.Plugin.Menu.ToolbarMenu.LimitWebMenu;
      btnLimitWeb.DropDownClosed += Toolbar_DropDownClosed;
      btnLimitWeb.DropDownOpening += Toolbar_DropDownOpening;

      btnLimitApplications.Image = IxlaZa.Wms.Plugin.Menu.ToolbarMenu.LimitApplications;
      btnLimitApplications.Text = toolTips[11];
      btnLimitApplications.DropDown = IxlaZa.Wms.Plugin.Menu.ToolbarMenu.LimitAppsMenu;
      btnLimitApplications.DropDownClosed += Toolbar_DropDownClosed;
      btnLimitApplications.DropDownOpening += Toolbar_DropDownOpening;

      btnLimitPrinting.Image = IxlaZa.Wms.Plugin.Menu.ToolbarMenu.LimitPrinting;
      btnLimitPrinting.Tag = TaskManager.Singleton.GetTask(typeof(ButtonLimitPrintingTask));
      btnLimitPrinting.ToolTipText = toolTips[16];
      btnLimitPrinting.CheckOnClick = true;
      
      btnMute.Image = IxlaZa.Wms.Plugin.Menu.ToolbarMenu.Mute;
      btnMute.Tag = TaskManager.Singleton.GetTask(typeof(ButtonMuteSpeakersTask));
      btnMute.Text = toolTips[22];
      btnMute.CheckOnClick = true;

      btnPowerOff.Image = IxlaZa.Wms.Plugin.Menu.ToolbarMenu.PowerOff;
      btnPowerOff.Text = toolTips[12];
      btnPowerOff.DropDown = IxlaZa.Wms.Plugin.Menu.ToolbarMenu.PowerOffMenu;
      btnPowerOff.DropDownClosed += Toolbar_DropDownClosed;
      btnPowerOff.DropDownOpening += Toolbar_DropDownOpening;

      btnCoBrowse.Image = IxlaZa.Wms.Plugin.Menu.ToolbarMenu.CoBrowse;
      btnCoBrowse.Tag = TaskManager.Singleton.GetTask(typeof(ButtonCoBrowseTask));
      btnCoBrowse.Text = toolTips[25];
      btnCoBrowse.CheckOnClick = true;

      btnRefresh.Image = IxlaZa.Wms.Plugin.Menu.ToolbarMenu.Refresh;
      btnRefresh.Tag = TaskManager.Singleton.GetTask(typeof(IxlaZa.Wms.Teacher.ConsoleTask.ButtonRefreshViewTask));
      btnRefresh.Text = toolTips[18];

      btnOptions.Image = IxlaZa.Wms.Plugin.Menu.ToolbarMenu.Options;
      btnOptions.Tag = TaskManager.Singleton.GetTask(typeof(ButtonOptionsTask));
      btnOptions.Text = toolTips[14];

      btnLimitDrives.Image = IxlaZa.Wms.Plugin.Menu.ToolbarMenu.LimitUsb;
      btnLimitDrives.Tag = TaskManager.Singleton.GetTask(typeof(ButtonLimitUsbTask));
      btnLimitDrives.Text = toolTips[17];
      btnLimitDrives.CheckOnClick = true;

      btnClearDesktop.Image = IxlaZa.Wms.Plugin.Menu.ToolbarMenu.ClearDesktop;
      btnClearDesktop.Tag = TaskManager.Singleton.GetTask(typeof(ButtonClearDesktop));
      btnClearDesktop.Text = toolTips[30];

      btnRandomStudent.Image = IxlaZa.Wms.Plugin.Menu.ToolbarMenu.RandomStudent;
      btnRandomStudent.Tag = TaskManager.Singleton.GetTask(typeof(ButtonRandomStudent));
      btnRandomStudent.Text = toolTips[24];

      btnClassList.Image = IxlaZa.Wms.Plugin.Menu.ToolbarMenu.ClassList;
      btnClassList.Text = toolTips[15];
      btnClassList.DropDown = IxlaZa.Wms.Plugin.Menu.ToolbarMenu.ClassListMenu;
      btnClassList.DropDownClosed += Toolbar_DropDownClosed;
      btnClassList.DropDownOpening += Toolbar_DropDownOpening;

      btnFileXfer.Image = IxlaZa.Wms.Plugin.Menu.ToolbarMenu.FileXfer;
      btnFileXfer.Text = toolTips[13];
      btnFileXfer.DropDown = IxlaZa.Wms.Plugin.Menu.ToolbarMenu.FileXferMenu;
      btnFileXfer.DropDownClosed += Toolbar_DropDownClosed;
      btnFileXfer.DropDownOpening += Toolbar_DropDownOpening;

      // add the toolstrip to the enabled/disabled pool
      MenuManager.Singleton.AddToolStrip(Toolbar);
    }

    // Restore the tooltips when the dropdown is closed
    protected void Toolbar_DropDownClosed(object sender, EventArgs e)
    {
      Toolbar.ShowItemToolTips = true;
    }

    // Hide the tooltips when the dropdown is opened
    protected void Toolbar_DropDownOpening(object sender, EventArgs e)
    {
      Toolbar.ShowItemToolTips = false;
    }

    /// <summary>
    /// Called to take the WmsTeacher.dll pathway and verify our menu structures are properly
    /// initialized.
    /// </summary>
    protected void MainTabControl_Load(object sender, EventArgs e)
    {
      // ParentForm is available only once the control sits on a form, so the closing hook is added
      // at Load rather than in the constructor.
      ParentForm.FormClosing += MainTabControl_FormClosing;

      // The lower pane follows the status window and enrollment messages menu items.
      TaskManager.Singleton.GetTask(typeof(IxlaZa.Wms.Teacher.ConsoleTask.ViewStatusWindowTask)).CanExecuteChanged += MainTabControl_CanExecuteChanged;
      TaskManager.Singleton.GetTask(typeof(IxlaZa.Wms.Teacher.ConsoleTask.ShowEnrollmentMessages2Task)).CanExecuteChanged += MainTabControl_CanExecuteChanged;

      // kick off a startup thread
      Thread startupThread = new Thread(new ParameterizedThreadStart(OnStartup));
      // Loading, sleeping and retrying run on their own thread, so the UI thread stays free to
      // serve the Invoke calls this work makes.
      startupThread.Start(this);
    }

    protected static void OnStartup(Object parameter)
    {
      MainTabControl parentControl = parameter as MainTabControl;
      if (parentControl == null)
      {
        throw new InvalidOperationException("control is null in MainTabControl_Load");
      }
      parentControl.PreviousConsoleState = 0;


      // These handlers are subscribed before ReconnectConsole so that a Connected raised by the
      // first connect is not missed.
      Console.Singleton.Connected += parentControl.OnConnected;
      Console.Singleton.Disconnected += parentControl.OnDisconnected;
      Console.Singleton.PropertyChanged += parentControl.Singleton_PropertyChanged;

      Action action = delegate()
      {
        // Hide our splitter
        parentControl.ContentSplitter.Panel2Collapsed = true;

        // create the remote display window handle
        parentControl.RemoteDisplayWindowHandle = parentControl.RemoteDisplayWindow.Handle;
      };
      ExecuteOnMainThread(action, parentControl);

      parentControl.ReconnectConsole();
    }

    protected void OnConnected(object sender, EventArgs e)
    {
      // Setup the parent window now
      TaskManager.Singleton.GetTask(typeof(SetParentWindowTask)).Execute(null);
      // These two tasks run on the thread that raised Connected. RemoteDisplayWindowHandle was set
      // in OnStartup before the first connect attempt.
      TaskManager.Singleton.GetTask(typeof(SetRemoteDisplayWindowTask)).Execute(RemoteDisplayWindowHandle);

      // initialize the menu manager and the buttons on a UI thread
      Action action = (delegate()
      {
        MenuManager.Initialize();
        InitializeMainMenu();
        InitializeToolbarMenu();
        // SetFont is called from inside this UI action, so its own ExecuteOnMainThread runs the
        // work directly without another Invoke.
        SetFont();
        Toolbar.Visible = true;

        // Set our initial size
        ContentSplitter_Resize(this, new EventArgs());
        Singleton.ShowRemoteDisplayWindow(false);
      });
      ExecuteOnMainThread(action, this);

      // ExecuteOnMainThread returns only after the action has run or been dropped during shutdown,
      // so these tasks run after the menus and toolbar are set up.
      TaskManager.Singleton.GetTask(typeof(IxlaZa.Wms.Teacher.ConsoleTask.ChangeToDetailsViewTask)).Execute(null);
      TaskManager.Singleton.GetTask(typeof(IxlaZa.Wms.Teacher.ConsoleTask.RefreshViewTask)).Execute(null);
    }

    protected int ConsoleLoadCount { get; set; }

    protected void ReconnectConsole()
    {
      bool retry = true;

      string retryMessage = string.Format(Console.Singleton.GetString(StringTableKey.TextReconnectCommandPipe), Console.ProductName);
      string retryTitle = Console.ProductName;

      // attempt to load the WmsTeacher.dll, retry if we can't load it
      while (retry)
      {
        // This is checked on every pass, so closing the form stops the loop before another load
        // attempt or dialog.
        if (ShutdownManager.Singleton.IsShuttingDown)
        {
          return;
        }

        // ConsoleLoadCount carries over between calls and is reset only by the constructor or by a
        // Yes in the retry dialog, so a round makes at most 15 load attempts. When a load call
        // succeeds, the loop below polls up to 6 times at 500 ms, so up to 3 seconds. A full round
        // can therefore sleep up to 45 seconds.
        while (ConsoleLoadCount < 15 && !Console.WmsTeacherLoaded)
        {
          ConsoleLoadCount++;
          EventLog.EventWrite(EventLevel.Informational, -2147418112, String.Format(CultureInfo.CurrentCulture, "Connecting to IxlaZa console"));
          if (Console.LoadWmsTeacher())
          {
            for (int i = 0; i < ReconnectConsoleDelayMultiplier; i++)
            {
              Thread.Sleep(ReconnectConsoleDelay);

              if (Console.WmsTeacherLoaded)
              {
                break;
              }
            }
          }
        }

        // This is reached whether or not loading succeeded. Only a TimeoutException leads to the
        // retry dialog; any other exception from the connect leaves this method.
        try
        {
          // communications between the parent and child must occur on the thread the
          // child was created on
          Console.Singleton.ConnectCommandPipe();
          return;
        }
        catch (TimeoutException)
        { 
          // we couldn't talk, put up an error
          Action action = (delegate()
          {
            // Yes resets the load count, which gives another 15 attempts. No ends the loop and
            // falls through to the disabling below. Invoke is synchronous, so this thread waits
            // for the answer.
            if (MessageBox.Show(this, retryMessage, retryTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.Yes)
            {
              ConsoleLoadCount = 0;
            }
            else
            {
              retry = false;
            }
          });

          ExecuteOnMainThread(action, this);
        }
      }

      // This is reached only after the user declines to retry, because a successful connect or a
      // shutdown returns earlier.
      if (!Console.Singleton.CommandPipe.IsConnected)
      {
        Action action = (delegate()
        {
          Toolbar.Enabled = false;
          MainMenu.Enabled = false;
        });
        ExecuteOnMainThread(action, this);
      }
    
    }

    /// <summary>
    /// Close the Classroom View window.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void MainTabControl_FormClosing(object sender, EventArgs e)
    {
      // This is set first so that a Disconnected raised during teardown does not start
      // ReconnectConsole. A retry loop that is still running also exits on its next pass.
      ShutdownManager.Singleton.IsShuttingDown = true;

      ICommand command = null;
      CheckedSyncCommandTask task = null;

      // If cobrowsing nuke it
      task = TaskManager.Singleton.GetTask(typeof(CoBrowseTask)) as CheckedSyncCommandTask;
      if (task.Checked)
      {
        command = task as ICommand;
        if (command.CanExecute(null))
        {
          command.Execute(null);
        }
      }

      // Stop showing teacher screen
      command = TaskManager.Singleton.GetTask(typeof(StopShowingTeacherScreenTask));
      if (command.CanExecute(null))
      {
        command.Execute(null);
      }
      
      // Stop showing teacher screen
      command = TaskManager.Singleton.GetTask(typeof(StopShowingTeacherScreenTask));
      if (command.CanExecute(null))
      {
        command.Execute(null);
      }
      
      // Stop showing students screen
      command = TaskManager.Singleton.GetTask(typeof(StopShowingStudentTask));
      if (command.CanExecute(null))
      {
        command.Execute(null);
      }
      
      // Stop viewing student screen
      command = TaskManager.Singleton.GetTask(typeof(StopViewingStudentScreenTask));
      if (command.CanExecute(null))
      {
        command.Execute(null);
      }

      // Hide parent window frame since it may still have focus
      command = TaskManager.Singleton.GetTask(typeof(SetVisibilityTask));
      if (command.CanExecute(null))
      {
        // Passing false hides the parent window frame.
        command.Execute(false);
      }
      // The console is disposed last, after the stop commands that go through it.
      Console.Singleton.Dispose();
    }

    /// <summary>
    /// We are disconnected, update our menu/status window here.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void OnDisconnected(object sender, EventArgs e)
    {
      // The reconnect runs on the thread that raised Disconnected. It blocks that thread, through
      // sleeps and possibly dialogs, until it connects or the user declines.
      if (!ShutdownManager.Singleton.IsShuttingDown)
      {
        // clean up our menus
        Action action = (delegate()
        {
          Toolbar.Visible = false;
          MenuManager.Singleton.Uninitialize();
        });
        ExecuteOnMainThread(action, this);
        // try to reconnect
        ReconnectConsole();
      }
    }

    [CLSCompliant(false)]
    protected ConsoleState PreviousConsoleState { get; set; }
    
    protected void Singleton_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == "State")
      {
        switch (Console.Singleton.State)
        {
          case ConsoleState.Active:
            // Entering Active minimizes the dashboard only when coming from a state other than
            // Active or IncomingVoice. Returning from IncomingVoice leaves the dashboard as it is.
            if ((PreviousConsoleState != ConsoleState.Active) && (PreviousConsoleState != ConsoleState.IncomingVoice))
            {
              TaskManager.Singleton.GetTask(typeof(MinimizeDashboardTask)).Execute(null);
            }
            Singleton.ShowRemoteDisplayWindow(false);
            break;
          case ConsoleState.PreDashboard:
            // The dashboard is shown again only on a step from Active to PreDashboard.
            if (PreviousConsoleState == ConsoleState.Active)
            {
              TaskManager.Singleton.GetTask(typeof(ShowDashboardTask)).Execute(null);
            }
            Singleton.ShowRemoteDisplayWindow(false);
            break;

          // Cobrowse states
          case ConsoleState.CobrowseInitiation:
          case ConsoleState.CoBrowse:
            Singleton.ShowRemoteDisplayWindow(false);
            break;
          case ConsoleState.Peeking:
          case ConsoleState.WatchSessionView:
          case ConsoleState.CobrowseClient:
          case ConsoleState.WatchSessionViewPaused:
            Singleton.ShowRemoteDisplayWindow(true);
            break;
          
          // do nothing - just here to track the current state
          case ConsoleState.EnrollmentMessages:
            break;
        }

        // This is updated for every State change, including states with no case above. Those
        // states leave the panes as they are.
        PreviousConsoleState = Console.Singleton.State;
      }
    }


    protected void MainTabControl_CanExecuteChanged(object sender, EventArgs e)
    {
      CheckedSyncCommandTask showEnrollmentCommand = TaskManager.Singleton.GetTask(typeof(IxlaZa.Wms.Teacher.ConsoleTask.ShowEnrollmentMessages2Task)) as CheckedSyncCommandTask;
      CheckedSyncCommandTask showStatusCommand = TaskManager.Singleton.GetTask(typeof(IxlaZa.Wms.Teacher.ConsoleTask.ViewStatusWindowTask)) as CheckedSyncCommandTask;
      Action action = null;
      // The status window takes precedence when both are checked. With neither checked, the lower
      // pane is collapsed.
      if (showStatusCommand.Checked)
      {
        action = (delegate()
        {
          ShowStatusWindow(true);
        });
      }
      else if (showEnrollmentCommand.Checked)
      {
        action = (delegate()
        {
          ShowEnrollmentWindow(true);
        });
      }
      else
      {
        action = (delegate()
        {
          ShowStatusWindow(false);
        });
      }
      ExecuteOnMainThread(action, this);
    }
    #endregion

    #region Utility Methods

    /// <summary>
    /// Utility method that executes a delegate on the main thread, if it is able to do so.
    /// 
    /// If it is unable to ensure the delegate is executed on the main thread and there is
    /// a problem doing so, an exception is thrown.
    /// </summary>
    /// <param name="doWork"></param>
    public static void ExecuteOnMainThread(Action doWork, Control control)
    {
      if (control == null)
      {
        throw new ArgumentNullException("control");
      }
      if (doWork == null)
      {
        throw new ArgumentNullException("doWork");
      }

      bool invoked = false;

      // The call marshals only when a handle exists and the caller is on another thread. If no
      // handle exists yet, the work runs directly on the calling thread. Invoke blocks the caller
      // until the UI thread has run the work.
      if (control.IsHandleCreated && control.InvokeRequired)
      {
        try
        {
          control.Invoke(doWork);
          invoked = true;
        }
        catch (Exception)
        {
          // see if we are closing
          if (!control.IsHandleCreated)
          {
            invoked = true; // say we invoked it even if we didn't - we are shutting down
          }
          else
          {
            throw;
          }
        }
      }
      if (!invoked)
      {
        // We are already on the control thread.
        doWork();
      }
    }

    /// <summary>
    /// Updates the cursor to a waiting cursor, or restores the last cursor
    /// seen.
    /// </summary>
    /// <param name="waitCursor"></param>
    public void ShowWaitCursor(bool waitCursor)
    {
      Action action = null;
      if (waitCursor)
      {
        action = (delegate()
        {
          this.Cursor = Cursors.WaitCursor;
        });
      }
      else
      {
        action = (delegate()
        {
          this.Cursor = Cursors.Default;
        });
      }
      ExecuteOnMainThread(action, this);
    }

    /// <summary>
    /// Switch to the appropriate remote display window.
    /// </summary>
    /// <param name="show"></param>
    public void ShowRemoteDisplayWindow(bool show)
    {
      Action action = delegate()
      {
        // Both controls share one place, so one is shown and the other hidden.
        RemoteDisplayWindow.Visible = show;
        StudentView.Visible = !show;
        ResizeChildren();
      };
      ExecuteOnMainThread(action, this);
    }

    /// <summary>
    /// Shows or hides the lower pane with the enrollment messages.
    /// </summary>
    /// <param name="show"></param>
    public void ShowEnrollmentWindow(bool show)
    {
      Action action = delegate()
      {
        // Collapsing Panel2 hides the status view. The title selects whether it shows enrollment
        // messages or status messages.
        ContentSplitter.Panel2Collapsed = !show;
        StatusView.SetTitle(IxlaZa.Wms.Plugin.StatusView.StatusViewTitle.EnrollmentMessages);
        ResizeChildren();
      };
      ExecuteOnMainThread(action, this);
    }

    /// <summary>
    /// Shows or hides the lower pane with the status messages.
    /// </summary>
    /// <param name="show"></param>
    public void ShowStatusWindow(bool show)
    {
      Action action = delegate()
      {
        ContentSplitter.Panel2Collapsed = !show;
        StatusView.SetTitle(IxlaZa.Wms.Plugin.StatusView.StatusViewTitle.StatusMessages);
        ResizeChildren();
      };
      ExecuteOnMainThread(action, this);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
      if (disposing && (CustomFont != null))
      {
        CustomFont.Dispose();
      }
    }

    #endregion
  }
}
