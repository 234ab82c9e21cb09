/*
 * A details-view list that collects status messages raised by the console's response manager, one
 * row per message. It scrolls to each new row until the user clicks in it. The subscription is
 * made in OnCreateControl and undone in Dispose, and both are skipped at design time. Incoming
 * messages and title changes are marshalled to the UI thread through
 * MainTabControl.ExecuteOnMainThread.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

using IxlaZa.Wms.Teacher;
using IxlaZa.Wms.Teacher.CommandBus;
using IxlaZa.Wms.Plugin.StudentListView;
using Console = IxlaZa.Wms.Teacher.Console;
using ListView = System.Windows.Forms.ListView;

namespace IxlaZa.Wms.Plugin.StatusView
{
    public class List : ListView
    {
        /// <summary>
        /// Any mouse click clears this, so new messages stop pulling the view down; Clear sets it
        /// again.
        /// </summary>
        protected bool EnsureNewItemsVisible { get; set; }

		public List()
			: base()
        {
            EnsureNewItemsVisible = true;
		}
    
		#region Event handlers
		protected override void OnCreateControl()
		{
			base.OnCreateControl();
			// Forced to Details here, so every message shows as a row under the single column that
			// SetTitle creates.
			View = View.Details;
            if (this.DesignMode == false)
            {
                Console.Singleton.CommandPipe.ResponseManager.AddStatusMessage += ResponseManager_OnAddStatusMessage;
                this.MouseClick += new MouseEventHandler(ListView_MouseClick);
                this.Resize += new EventHandler(List_Resize);
            }
		}

        protected override void Dispose(bool disposing)
        {
            if (disposing && !this.DesignMode)
            {
                // The console outlives this list, so the list lets go of its messages.
                Console.Singleton.CommandPipe.ResponseManager.AddStatusMessage -= ResponseManager_OnAddStatusMessage;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Keeps the first column 24 pixels narrower than the control: a 300-pixel control gets a
        /// 276-pixel column. Nothing happens while no column exists.
        /// </summary>
        void List_Resize(object sender, EventArgs e)
        {
            if (Columns.Count != 0)
                Columns[0].Width = this.Width - 24;
        }

        protected void ListView_MouseClick(object sender, MouseEventArgs e)
        {
            EnsureNewItemsVisible = false;
        }
		#endregion Event handlers

		#region View updates
        public new void Clear()
        {
            base.Clear();
            EnsureNewItemsVisible = true;
        }

        /// <summary>
        /// Replaces all columns with one column sized to the client width. Its header is the Status
        /// text for StatusMessages and the EnrollmentStatus text for any other title.
        /// </summary>
        public void SetTitle(StatusViewTitle title)
        {
          Action act = ()=>
          {
            var col = new ColumnHeader();
            if (title == StatusViewTitle.StatusMessages)
            {
              col.Text = Console.Singleton.GetString(StringTableKey.Status);
            }
            else
            {
              col.Text = Console.Singleton.GetString(StringTableKey.EnrollmentStatus);
            }
            col.Width = this.ClientSize.Width;
            Columns.Clear();
            Columns.Add(col);
          };
          MainTabControl.ExecuteOnMainThread(act,this);
        }
		protected void ResponseManager_OnAddStatusMessage(object sender, AddedStatusMessageEventArgs e)
		{
            Action act = () =>
            {
                // Messages may arrive on a non-UI thread, hence the marshalling. Mono's ListView
                // cannot scroll while the pane is collapsed, so only a shown list scrolls.
                ListViewItem item = Items.Add(e.Message);
                if (item != null && EnsureNewItemsVisible && Visible)
                {
                    item.EnsureVisible();
                }
            };
            MainTabControl.ExecuteOnMainThread(act, this);
		}
		#endregion View updates
	}
}
