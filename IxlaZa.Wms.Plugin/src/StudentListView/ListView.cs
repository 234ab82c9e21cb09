using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using IxlaZa.Wms.Plugin.PluginTask;
using IxlaZa.Wms.Teacher;
using IxlaZa.Wms.Teacher.CommandBus;
using IxlaZa.Wms.Teacher.ConsoleTask;
using Console = IxlaZa.Wms.Teacher.Console;

namespace IxlaZa.Wms.Plugin.StudentListView
{
    /// <summary>
    /// The students of the class, as the teacher program reports them: one item a student (Tag =
    /// the Student), a column per string table column key in the details view, and the students'
    /// thumbnails in the thumbnail views. The selection goes both ways between this list and the
    /// teacher program.
    /// </summary>
    public class ListView : System.Windows.Forms.ListView
    {
        /// <summary>
        /// The details view's columns; column 0 is the status column.
        /// </summary>
        static readonly StringTableKey[] ColumnKeys =
        {
            StringTableKey.ColumnStatus, StringTableKey.ColumnStudentName, StringTableKey.ColumnLoginname,
            StringTableKey.ColumnMachinename, StringTableKey.ColumnIPAddress, StringTableKey.ColumnChannel,
            StringTableKey.ColumnApplication, StringTableKey.ColumnLastWebsite, StringTableKey.ColumnLastQuestion,
            StringTableKey.ColumnVersion,
        };

        bool following;
        bool applyingTeacherSelection;
        int sortColumn = -1;
        SortOrder sortOrder = SortOrder.None;

        public ListView()
        {
            SmallImageList = new ImageList { ImageSize = new Size(16, 16), ColorDepth = ColorDepth.Depth32Bit };
            LargeImageList = new ImageList { ImageSize = new Size(64, 63), ColorDepth = ColorDepth.Depth32Bit };
        }

        #region Event handlers
        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            if (this.DesignMode == false && !following)
            {
                // Follows the teacher only at run time, so the designer never touches the console
                // singleton; students already known are taken over.
                following = true;
                ResponseManager responses = Console.Singleton.CommandPipe.ResponseManager;
                responses.StudentListChanged += ResponseManager_OnStudentListChanged;
                responses.SelectStudents += ResponseManager_OnSelectStudents;
                Console.Singleton.Disconnected += Console_Disconnected;
                ColumnClick += ListView_ColumnClick;
                SelectedIndexChanged += ListView_SelectedIndexChanged;

                var students = new List<Student>();
                Console.Singleton.CopyStudentsToList(students);
                foreach (Student student in students)
                {
                    AddStudent(student);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && following)
            {
                // The console outlives this list, so the list lets go of the teacher's events.
                ResponseManager responses = Console.Singleton.CommandPipe.ResponseManager;
                responses.StudentListChanged -= ResponseManager_OnStudentListChanged;
                responses.SelectStudents -= ResponseManager_OnSelectStudents;
                Console.Singleton.Disconnected -= Console_Disconnected;
                following = false;
            }
            base.Dispose(disposing);
        }

        void ResponseManager_OnStudentListChanged(object sender, StudentListChangedEventArgs e)
        {
            if (e.Change == StudentListChange.Added)
            {
                AddStudent(e.Student);
            }
            else
            {
                RemoveStudent(e.Student);
            }
        }

        void ResponseManager_OnSelectStudents(object sender, SelectStudentsResponseEventArgs e)
        {
            MainTabControl.ExecuteOnMainThread(() =>
            {
                ListViewItem item = FindItem(e.Student);
                if (item != null && item.Selected != e.Selected)
                {
                    // The teacher program's own selection is not sent back to it.
                    applyingTeacherSelection = true;
                    item.Selected = e.Selected;
                    applyingTeacherSelection = false;
                }
            }, this);
        }

        void Console_Disconnected(object sender, EventArgs e)
        {
            MainTabControl.ExecuteOnMainThread(() =>
            {
                foreach (ListViewItem item in Items)
                {
                    ((Student)item.Tag).PropertyChanged -= Student_PropertyChanged;
                }
                Items.Clear();
                SmallImageList.Images.Clear();
                LargeImageList.Images.Clear();
            }, this);
        }

        void Student_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Student student = (Student)sender;
            MainTabControl.ExecuteOnMainThread(() =>
            {
                ListViewItem item = FindItem(student);
                if (item != null)
                {
                    Fill(item);
                }
            }, this);
        }

        /// <summary>
        /// Sorts by the clicked column; a second click on the same column reverses the order.
        /// </summary>
        void ListView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            sortOrder = (e.Column == sortColumn && sortOrder == SortOrder.Ascending) ? SortOrder.Descending : SortOrder.Ascending;
            sortColumn = e.Column;
            ListViewItemSorter = new ListViewItemComparer(sortColumn, sortOrder);
            Sort();
        }

        /// <summary>
        /// The user's selection goes to the teacher program, so that its commands act on it.
        /// </summary>
        void ListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (applyingTeacherSelection || !Console.Singleton.CommandPipe.IsConnected)
            {
                return;
            }
            var selected = new List<Student>();
            foreach (ListViewItem item in SelectedItems)
            {
                selected.Add((Student)item.Tag);
            }
            TaskManager.Singleton.GetTask(typeof(SelectStudentsTask)).Execute(selected);
        }
        #endregion Event handlers

        #region View updates
        /// <summary>
        /// Begins a switch between the details and the thumbnail views.
        /// </summary>
        public void OnViewChanging()
        {
            MainTabControl.ExecuteOnMainThread(BeginUpdate, this);
        }

        /// <summary>
        /// Ends a view switch: the thumbnail views show each student's thumbnail at width by
        /// height; the details view (0 by 0) shows the columns.
        /// </summary>
        public void OnViewChanged(int width, int height)
        {
            MainTabControl.ExecuteOnMainThread(() =>
            {
                if (width > 0 && height > 0)
                {
                    LargeImageList.Images.Clear();
                    LargeImageList.ImageSize = new Size(width, height);
                }
                else if (Columns.Count == 0)
                {
                    foreach (StringTableKey key in ColumnKeys)
                    {
                        Columns.Add(Console.Singleton.GetString(key), key == StringTableKey.ColumnStatus ? 60 : 110);
                    }
                }
                foreach (ListViewItem item in Items)
                {
                    Fill(item);
                }
                EndUpdate();
            }, this);
        }

        ListViewItem FindItem(Student student)
        {
            foreach (ListViewItem item in Items)
            {
                if (item.Tag == student)
                {
                    return item;
                }
            }
            return null;
        }

        void AddStudent(Student student)
        {
            MainTabControl.ExecuteOnMainThread(() =>
            {
                if (FindItem(student) != null)
                {
                    return;
                }
                var item = new ListViewItem { Tag = student };
                while (item.SubItems.Count < ColumnKeys.Length)
                {
                    item.SubItems.Add("");
                }
                Fill(item);
                Items.Add(item);
                student.PropertyChanged += Student_PropertyChanged;
            }, this);
        }

        void RemoveStudent(Student student)
        {
            student.PropertyChanged -= Student_PropertyChanged;
            MainTabControl.ExecuteOnMainThread(() =>
            {
                ListViewItem item = FindItem(student);
                if (item != null)
                {
                    Items.Remove(item);
                }
            }, this);
        }

        /// <summary>
        /// Writes a student's columns and images into its item. The details view shows the state
        /// icon in the status column; the thumbnail views label each thumbnail with the name.
        /// </summary>
        void Fill(ListViewItem item)
        {
            Student student = (Student)item.Tag;
            item.Text = View == View.Details ? "" : student.StudentName;
            item.SubItems[1].Text = student.StudentName;
            item.SubItems[2].Text = student.LoginName;
            item.SubItems[3].Text = student.MachineName;
            item.SubItems[4].Text = student.Id;
            item.SubItems[5].Text = student.Channel.ToString(CultureInfo.CurrentCulture);
            item.SubItems[6].Text = student.CurrentApplication;
            item.SubItems[7].Text = student.LastWebsite;
            item.SubItems[8].Text = student.LastQuestion;
            item.SubItems[9].Text = student.VersionDisplayString;

            string key = student.Id;
            if (student.StateIconImage != null)
            {
                SmallImageList.Images.RemoveByKey(key);
                SmallImageList.Images.Add(key, (Bitmap)student.StateIconImage);
            }
            if (student.Thumbnail != null && View != View.Details)
            {
                LargeImageList.Images.RemoveByKey(key);
                LargeImageList.Images.Add(key, (Bitmap)student.Thumbnail);
            }
            item.ImageKey = key;
        }
        #endregion View updates
    }
}
