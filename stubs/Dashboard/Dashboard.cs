// Stand-in for the dashboard, the host program that loads the classroom tab; we do not have it.
// It plays the host's part and no more: a window that gets the tab from the plug-in's start
// class, docks it to fill itself, and runs.
using System;
using System.Drawing;
using System.Windows.Forms;
using IxlaZa.Wms.Plugin.Core;

namespace Dashboard
{
    public class DashboardWindow : Form
    {
        public DashboardWindow()
        {
            Text = "Dashboard";
            ClientSize = new Size(1020, 555);
            Control tab = ClassroomTab.Create();
            tab.Dock = DockStyle.Fill;
            Controls.Add(tab);
        }
    }

    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new DashboardWindow());
        }
    }
}
