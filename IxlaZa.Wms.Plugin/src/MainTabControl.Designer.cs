namespace IxlaZa.Wms.Plugin
{
  partial class MainTabControl
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainTabControl));
      this.ContentSplitter = new System.Windows.Forms.SplitContainer();
      this.mainMenu = new System.Windows.Forms.MenuStrip();
      this.toolbar = new System.Windows.Forms.ToolStrip();
      this.btnShowTeacherScreen = new System.Windows.Forms.ToolStripDropDownButton();
      this.btnShowStudentScreenToStudents = new System.Windows.Forms.ToolStripButton();
      this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
      this.btnVote = new System.Windows.Forms.ToolStripButton();
      this.btnTesting = new System.Windows.Forms.ToolStripDropDownButton();
      this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
      this.btnRunProgramOnStudentMachine = new System.Windows.Forms.ToolStripButton();
      this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
      this.btnControl = new System.Windows.Forms.ToolStripDropDownButton();
      this.btnView = new System.Windows.Forms.ToolStripDropDownButton();
      this.btnCaptureStudentScreen = new System.Windows.Forms.ToolStripButton();
      this.btnSendStudentAMessage = new System.Windows.Forms.ToolStripDropDownButton();
      this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
      this.btnBlankScreen = new System.Windows.Forms.ToolStripDropDownButton();
      this.btnLimitWeb = new System.Windows.Forms.ToolStripDropDownButton();
      this.btnLimitApplications = new System.Windows.Forms.ToolStripDropDownButton();
      this.btnClearDesktop = new System.Windows.Forms.ToolStripButton();
      this.btnLimitPrinting = new System.Windows.Forms.ToolStripButton();
      this.btnLimitDrives = new System.Windows.Forms.ToolStripButton();
      this.btnMute = new System.Windows.Forms.ToolStripButton();
      this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
      this.btnPowerOff = new System.Windows.Forms.ToolStripDropDownButton();
      this.btnCoBrowse = new System.Windows.Forms.ToolStripButton();
      this.btnRandomStudent = new System.Windows.Forms.ToolStripButton();
      this.btnClassList = new System.Windows.Forms.ToolStripDropDownButton();
      this.btnRefresh = new System.Windows.Forms.ToolStripButton();
      this.btnOptions = new System.Windows.Forms.ToolStripButton();
      this.studentListView = new IxlaZa.Wms.Plugin.StudentListView.ListView();
      this.remoteDisplayWindow = new System.Windows.Forms.Panel();
      this.statusListView = new IxlaZa.Wms.Plugin.StatusView.List();
      this.btnFileXfer = new System.Windows.Forms.ToolStripDropDownButton();
      ((System.ComponentModel.ISupportInitialize)(this.ContentSplitter)).BeginInit();
      this.ContentSplitter.Panel1.SuspendLayout();
      this.ContentSplitter.Panel2.SuspendLayout();
      this.ContentSplitter.SuspendLayout();
      this.toolbar.SuspendLayout();
      this.SuspendLayout();
      // 
      // ContentSplitter
      // 
      this.ContentSplitter.Dock = System.Windows.Forms.DockStyle.Fill;
      this.ContentSplitter.Location = new System.Drawing.Point(0, 0);
      this.ContentSplitter.Name = "ContentSplitter";
      this.ContentSplitter.Orientation = System.Windows.Forms.Orientation.Horizontal;
      // 
      // ContentSplitter.Panel1
      // 
      this.ContentSplitter.Panel1.Controls.Add(this.mainMenu);
      this.ContentSplitter.Panel1.Controls.Add(this.toolbar);
      this.ContentSplitter.Panel1.Controls.Add(this.studentListView);
      this.ContentSplitter.Panel1.Controls.Add(this.remoteDisplayWindow);
      // 
      // ContentSplitter.Panel2
      // 
      this.ContentSplitter.Panel2.Controls.Add(this.statusListView);
      this.ContentSplitter.Size = new System.Drawing.Size(1020, 555);
      this.ContentSplitter.SplitterDistance = 411;
      this.ContentSplitter.TabIndex = 1;
      // 
      // mainMenu
      // 
      this.mainMenu.Location = new System.Drawing.Point(0, 0);
      this.mainMenu.Name = "mainMenu";
      this.mainMenu.Size = new System.Drawing.Size(1020, 24);
      this.mainMenu.TabIndex = 2;
      this.mainMenu.Text = "menuStrip1";
      // 
      // toolbar
      // 
      this.toolbar.Dock = System.Windows.Forms.DockStyle.None;
      this.toolbar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnShowTeacherScreen,
            this.btnShowStudentScreenToStudents,
            this.toolStripSeparator1,
            this.btnVote,
            this.btnTesting,
            this.toolStripSeparator2,
            this.btnRunProgramOnStudentMachine,
            this.toolStripSeparator3,
            this.btnControl,
            this.btnView,
            this.btnCaptureStudentScreen,
            this.btnSendStudentAMessage,
            this.toolStripSeparator4,
            this.btnBlankScreen,
            this.btnLimitWeb,
            this.btnLimitApplications,
            this.btnClearDesktop,
            this.btnLimitPrinting,
            this.btnLimitDrives,
            this.btnMute,
            this.toolStripSeparator5,
            this.btnPowerOff,
            this.btnCoBrowse,
            this.btnRandomStudent,
            this.btnFileXfer,
            this.btnClassList,
            this.btnRefresh,
            this.btnOptions});
      this.toolbar.Location = new System.Drawing.Point(0, 24);
      this.toolbar.Name = "toolbar";
      this.toolbar.Size = new System.Drawing.Size(636, 25);
      this.toolbar.TabIndex = 3;
      this.toolbar.Text = "toolStrip1";
      this.toolbar.Visible = false;
      // 
      // btnShowTeacherScreen
      // 
      this.btnShowTeacherScreen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.btnShowTeacherScreen.Image = ((System.Drawing.Image)(resources.GetObject("btnShowTeacherScreen.Image")));
      this.btnShowTeacherScreen.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnShowTeacherScreen.Name = "btnShowTeacherScreen";
      this.btnShowTeacherScreen.Size = new System.Drawing.Size(29, 22);
      this.btnShowTeacherScreen.Text = "toolStripSplitButton1";
      // 
      // btnShowStudentScreenToStudents
      // 
      this.btnShowStudentScreenToStudents.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.btnShowStudentScreenToStudents.Image = ((System.Drawing.Image)(resources.GetObject("btnShowStudentScreenToStudents.Image")));
      this.btnShowStudentScreenToStudents.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnShowStudentScreenToStudents.Name = "btnShowStudentScreenToStudents";
      this.btnShowStudentScreenToStudents.Size = new System.Drawing.Size(23, 22);
      this.btnShowStudentScreenToStudents.Text = "toolStripButton1";
      // 
      // toolStripSeparator1
      // 
      this.toolStripSeparator1.Name = "toolStripSeparator1";
      this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
      // 
      // btnVote
      // 
      this.btnVote.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.btnVote.Image = ((System.Drawing.Image)(resources.GetObject("btnVote.Image")));
      this.btnVote.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnVote.Name = "btnVote";
      this.btnVote.Size = new System.Drawing.Size(23, 22);
      this.btnVote.Text = "toolStripButton2";
      // 
      // btnTesting
      // 
      this.btnTesting.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.btnTesting.Image = ((System.Drawing.Image)(resources.GetObject("btnTesting.Image")));
      this.btnTesting.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnTesting.Name = "btnTesting";
      this.btnTesting.Size = new System.Drawing.Size(29, 22);
      this.btnTesting.Text = "toolStripDropDownButton1";
      // 
      // toolStripSeparator2
      // 
      this.toolStripSeparator2.Name = "toolStripSeparator2";
      this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
      // 
      // btnRunProgramOnStudentMachine
      // 
      this.btnRunProgramOnStudentMachine.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.btnRunProgramOnStudentMachine.Image = ((System.Drawing.Image)(resources.GetObject("btnRunProgramOnStudentMachine.Image")));
      this.btnRunProgramOnStudentMachine.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnRunProgramOnStudentMachine.Name = "btnRunProgramOnStudentMachine";
      this.btnRunProgramOnStudentMachine.Size = new System.Drawing.Size(23, 22);
      this.btnRunProgramOnStudentMachine.Text = "toolStripButton3";
      // 
      // toolStripSeparator3
      // 
      this.toolStripSeparator3.Name = "toolStripSeparator3";
      this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
      // 
      // btnControl
      // 
      this.btnControl.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.btnControl.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnControl.Name = "btnControl";
      this.btnControl.Size = new System.Drawing.Size(13, 22);
      this.btnControl.Text = "toolStripSplitButton2";
      // 
      // btnView
      // 
      this.btnView.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.btnView.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnView.Name = "btnView";
      this.btnView.Size = new System.Drawing.Size(13, 22);
      this.btnView.Text = "toolStripSplitButton3";
      // 
      // btnCaptureStudentScreen
      // 
      this.btnCaptureStudentScreen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.btnCaptureStudentScreen.Image = ((System.Drawing.Image)(resources.GetObject("btnCaptureStudentScreen.Image")));
      this.btnCaptureStudentScreen.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnCaptureStudentScreen.Name = "btnCaptureStudentScreen";
      this.btnCaptureStudentScreen.Size = new System.Drawing.Size(23, 22);
      this.btnCaptureStudentScreen.Text = "toolStripButton4";
      // 
      // btnSendStudentAMessage
      // 
      this.btnSendStudentAMessage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.btnSendStudentAMessage.Image = ((System.Drawing.Image)(resources.GetObject("btnSendStudentAMessage.Image")));
      this.btnSendStudentAMessage.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnSendStudentAMessage.Name = "btnSendStudentAMessage";
      this.btnSendStudentAMessage.Size = new System.Drawing.Size(29, 22);
      this.btnSendStudentAMessage.Text = "toolStripDropDownButton2";
      // 
      // toolStripSeparator4
      // 
      this.toolStripSeparator4.Name = "toolStripSeparator4";
      this.toolStripSeparator4.Size = new System.Drawing.Size(6, 25);
      // 
      // btnBlankScreen
      // 
      this.btnBlankScreen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.btnBlankScreen.Image = ((System.Drawing.Image)(resources.GetObject("btnBlankScreen.Image")));
      this.btnBlankScreen.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnBlankScreen.Name = "btnBlankScreen";
      this.btnBlankScreen.Size = new System.Drawing.Size(29, 22);
      this.btnBlankScreen.Text = "toolStripSplitButton4";
      // 
      // btnLimitWeb
      // 
      this.btnLimitWeb.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.btnLimitWeb.Image = ((System.Drawing.Image)(resources.GetObject("btnLimitWeb.Image")));
      this.btnLimitWeb.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnLimitWeb.Name = "btnLimitWeb";
      this.btnLimitWeb.Size = new System.Drawing.Size(29, 22);
      this.btnLimitWeb.Text = "toolStripSplitButton5";
      // 
      // btnLimitApplications
      // 
      this.btnLimitApplications.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.btnLimitApplications.Image = ((System.Drawing.Image)(resources.GetObject("btnLimitApplications.Image")));
      this.btnLimitApplications.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnLimitApplications.Name = "btnLimitApplications";
      this.btnLimitApplications.Size = new System.Drawing.Size(29, 22);
      this.btnLimitApplications.Text = "toolStripSplitButton6";
      // 
      // btnClearDesktop
      // 
      this.btnClearDesktop.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.btnClearDesktop.Image = ((System.Drawing.Image)(resources.GetObject("btnClearDesktop.Image")));
      this.btnClearDesktop.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnClearDesktop.Name = "btnClearDesktop";
      this.btnClearDesktop.Size = new System.Drawing.Size(23, 22);
      this.btnClearDesktop.Text = "toolStripButton1";
      // 
      // btnLimitPrinting
      // 
      this.btnLimitPrinting.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.btnLimitPrinting.Image = ((System.Drawing.Image)(resources.GetObject("btnLimitPrinting.Image")));
      this.btnLimitPrinting.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnLimitPrinting.Name = "btnLimitPrinting";
      this.btnLimitPrinting.Size = new System.Drawing.Size(23, 22);
      this.btnLimitPrinting.Text = "toolStripButton6";
      // 
      // btnLimitDrives
      // 
      this.btnLimitDrives.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.btnLimitDrives.Image = ((System.Drawing.Image)(resources.GetObject("btnLimitDrives.Image")));
      this.btnLimitDrives.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnLimitDrives.Name = "btnLimitDrives";
      this.btnLimitDrives.Size = new System.Drawing.Size(23, 22);
      this.btnLimitDrives.Text = "toolStripButton12";
      // 
      // btnMute
      // 
      this.btnMute.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.btnMute.Image = ((System.Drawing.Image)(resources.GetObject("btnMute.Image")));
      this.btnMute.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnMute.Name = "btnMute";
      this.btnMute.Size = new System.Drawing.Size(23, 22);
      this.btnMute.Text = "toolStripButton7";
      // 
      // toolStripSeparator5
      // 
      this.toolStripSeparator5.Name = "toolStripSeparator5";
      this.toolStripSeparator5.Size = new System.Drawing.Size(6, 25);
      // 
      // btnPowerOff
      // 
      this.btnPowerOff.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.btnPowerOff.Image = ((System.Drawing.Image)(resources.GetObject("btnPowerOff.Image")));
      this.btnPowerOff.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnPowerOff.Name = "btnPowerOff";
      this.btnPowerOff.Size = new System.Drawing.Size(29, 22);
      this.btnPowerOff.Text = "toolStripDropDownButton4";
      // 
      // btnCoBrowse
      // 
      this.btnCoBrowse.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.btnCoBrowse.Image = ((System.Drawing.Image)(resources.GetObject("btnCoBrowse.Image")));
      this.btnCoBrowse.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnCoBrowse.Name = "btnCoBrowse";
      this.btnCoBrowse.Size = new System.Drawing.Size(23, 22);
      this.btnCoBrowse.Text = "toolStripDropDownButton5";
      // 
      // btnRandomStudent
      // 
      this.btnRandomStudent.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.btnRandomStudent.Image = ((System.Drawing.Image)(resources.GetObject("btnRandomStudent.Image")));
      this.btnRandomStudent.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnRandomStudent.Name = "btnRandomStudent";
      this.btnRandomStudent.Size = new System.Drawing.Size(23, 22);
      this.btnRandomStudent.Text = "toolStripButton1";
      // 
      // btnClassList
      // 
      this.btnClassList.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.btnClassList.Image = ((System.Drawing.Image)(resources.GetObject("btnClassList.Image")));
      this.btnClassList.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnClassList.Name = "btnClassList";
      this.btnClassList.Size = new System.Drawing.Size(29, 22);
      this.btnClassList.Text = "toolStripDropDownButton1";
      // 
      // btnRefresh
      // 
      this.btnRefresh.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.btnRefresh.Image = ((System.Drawing.Image)(resources.GetObject("btnRefresh.Image")));
      this.btnRefresh.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnRefresh.Name = "btnRefresh";
      this.btnRefresh.Size = new System.Drawing.Size(23, 22);
      this.btnRefresh.Text = "toolStripButton9";
      // 
      // btnOptions
      // 
      this.btnOptions.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.btnOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnOptions.Image")));
      this.btnOptions.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnOptions.Name = "btnOptions";
      this.btnOptions.Size = new System.Drawing.Size(23, 22);
      this.btnOptions.Text = "toolStripButton11";
      // 
      // studentListView
      // 
      this.studentListView.FullRowSelect = true;
      this.studentListView.HideSelection = false;
      this.studentListView.Location = new System.Drawing.Point(0, 49);
      this.studentListView.Margin = new System.Windows.Forms.Padding(0);
      this.studentListView.Name = "studentListView";
      this.studentListView.Size = new System.Drawing.Size(1020, 362);
      this.studentListView.TabIndex = 4;
      this.studentListView.UseCompatibleStateImageBehavior = false;
      this.studentListView.View = System.Windows.Forms.View.Details;
      this.studentListView.Visible = false;
      // 
      // remoteDisplayWindow
      // 
      this.remoteDisplayWindow.Location = new System.Drawing.Point(0, 49);
      this.remoteDisplayWindow.Margin = new System.Windows.Forms.Padding(0);
      this.remoteDisplayWindow.Name = "remoteDisplayWindow";
      this.remoteDisplayWindow.Size = new System.Drawing.Size(1020, 362);
      this.remoteDisplayWindow.TabIndex = 5;
      this.remoteDisplayWindow.Visible = false;
      // 
      // statusListView
      // 
      this.statusListView.FullRowSelect = true;
      this.statusListView.HideSelection = false;
      this.statusListView.Location = new System.Drawing.Point(0, 0);
      this.statusListView.Margin = new System.Windows.Forms.Padding(0);
      this.statusListView.Name = "statusListView";
      this.statusListView.Size = new System.Drawing.Size(1020, 251);
      this.statusListView.TabIndex = 5;
      this.statusListView.UseCompatibleStateImageBehavior = false;
      this.statusListView.View = System.Windows.Forms.View.Details;
      // 
      // btnFileXfer
      // 
      this.btnFileXfer.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.btnFileXfer.Image = ((System.Drawing.Image)(resources.GetObject("btnFilesXfer.Image")));
      this.btnFileXfer.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnFileXfer.Name = "btnFilesXfer";
      this.btnFileXfer.Size = new System.Drawing.Size(29, 22);
      this.btnFileXfer.Text = "toolStripDropDownButton1";
      // 
      // MainTabControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.SystemColors.Control;
      this.Controls.Add(this.ContentSplitter);
      this.Name = "MainTabControl";
      this.Size = new System.Drawing.Size(1020, 555);
      this.ContentSplitter.Panel1.ResumeLayout(false);
      this.ContentSplitter.Panel1.PerformLayout();
      this.ContentSplitter.Panel2.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.ContentSplitter)).EndInit();
      this.ContentSplitter.ResumeLayout(false);
      this.toolbar.ResumeLayout(false);
      this.toolbar.PerformLayout();
      this.ResumeLayout(false);

    }

    private System.Windows.Forms.SplitContainer ContentSplitter;
    private IxlaZa.Wms.Plugin.StudentListView.ListView studentListView;
    private System.Windows.Forms.Panel remoteDisplayWindow;
    private System.Windows.Forms.MenuStrip mainMenu;
    private System.Windows.Forms.ToolStrip toolbar;
    private System.Windows.Forms.ToolStripButton btnShowStudentScreenToStudents;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
    private System.Windows.Forms.ToolStripButton btnVote;
    private System.Windows.Forms.ToolStripDropDownButton btnTesting;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
    private System.Windows.Forms.ToolStripButton btnRunProgramOnStudentMachine;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
    private System.Windows.Forms.ToolStripDropDownButton btnControl;
    private System.Windows.Forms.ToolStripDropDownButton btnView;
    private System.Windows.Forms.ToolStripButton btnCaptureStudentScreen;
    private System.Windows.Forms.ToolStripDropDownButton btnSendStudentAMessage;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
    private System.Windows.Forms.ToolStripDropDownButton btnBlankScreen;
    private System.Windows.Forms.ToolStripDropDownButton btnLimitWeb;
    private System.Windows.Forms.ToolStripDropDownButton btnLimitApplications;
    private System.Windows.Forms.ToolStripButton btnLimitPrinting;
    private System.Windows.Forms.ToolStripButton btnLimitDrives;
    private System.Windows.Forms.ToolStripButton btnMute;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
    private System.Windows.Forms.ToolStripDropDownButton btnPowerOff;
    private System.Windows.Forms.ToolStripButton btnCoBrowse;
    private System.Windows.Forms.ToolStripButton btnRefresh;
    private System.Windows.Forms.ToolStripButton btnOptions;
    private System.Windows.Forms.ToolStripDropDownButton btnShowTeacherScreen;
    private IxlaZa.Wms.Plugin.StatusView.List statusListView;
    private System.Windows.Forms.ToolStripButton btnClearDesktop;
    private System.Windows.Forms.ToolStripButton btnRandomStudent;
    private System.Windows.Forms.ToolStripDropDownButton btnClassList;
    private System.Windows.Forms.ToolStripDropDownButton btnFileXfer;
  }
}
