using System;
using System.Collections;
using System.Windows.Forms;
using IxlaZa.Wms.Teacher;

namespace IxlaZa.Wms.Plugin.StudentListView
{
	/// <summary>
	/// Column 0 sorts by platform and student state, and other columns sort by subitem text.
	/// </summary>
	class ListViewItemComparer : IComparer
	{
		int Column { get; set; }
		SortOrder SortOrder { get; set; }

		public ListViewItemComparer()
		{
		  Column = 0;
		  SortOrder = SortOrder.None;
		}
  
		public ListViewItemComparer(int column)
		{
		  Column = column;
		  SortOrder = SortOrder.None;
		}

		public ListViewItemComparer(int column, SortOrder sortOrder)
		{
		  Column = column;
		  SortOrder = sortOrder;
		}

		protected int CompareByString(object x, object y)
		{
			int retval = -1;

			// Throws if either item has fewer subitems than Column.
			retval = String.Compare(((ListViewItem)x).SubItems[Column].Text, ((ListViewItem)y).SubItems[Column].Text);

			if (SortOrder == SortOrder.Descending)
			{
			  retval *= -1;
			}

			return retval;
		}

		/// <summary>
		/// Items must carry a Student in Tag; a missing one causes a NullReferenceException.
		/// </summary>
		protected int CompareByStatus(object x, object y)
		{
			// returns:
			// 1: moves x down in the list
			// -1: moves x up in the list
			// this is not ideal: well some might have a PC and a mac, and an iPhone etc.
			int retval = -1;

			Student xChild = (((ListViewItem)x).Tag as Student);
			Student yChild = (((ListViewItem)y).Tag as Student);

			// Equal PC flags give 0 only when both are PC, otherwise -1 pending the Mac and iPhone
			// checks.
			if (xChild.IsPC == yChild.IsPC)
			{
				// xChild and yChild are on the same platform
				// well at least the PC switch. a mac could also have the
				// PC switch ON if you switched off in the teacher manager
				if (yChild.IsPC)
				{
					retval = 0;
				}
				else
				{
					retval = -1;
				}
			}
			else if (yChild.IsMac)
			{
				// put PC students after mac students
				retval = 1;
			}
			// Mac versus Mac returns at once, so the blanked and normal steps are skipped for that
			// pair.
			if (xChild.IsMac)
			{
				if (yChild.IsMac)
				{
					return 0;
				}
				// put PC students after mac students
				if (yChild.IsPC)
				{
					retval = -1;
				}
				// put iPhone students after mac students
				if (yChild.IsIPhone)
				{
					retval = -1;
				}
			}

			// put iPhone students after PC students
			if (xChild.IsIPhone)
			{
				if (yChild.IsIPhone)
				{
					retval = 0;
				}
				else
				{
					retval = 1;
				}
			}

			// A blanked student sorts before an unblanked one on the same platform.
			if (retval == 0)
			{
				// xChild and yChild are on the same platform, but not the same
				// blanked or unblanked state 
				if (xChild.IsBlanked != yChild.IsBlanked)
				{
					if (xChild.IsBlanked)
					{
						retval = -1;
					}
					else
					{
						retval = 1;
					}
				}
			}

			// A normal student sorts before a non-normal one.
			if (retval == 0)
			{
				// xChild and yChild are on the same platform and in the 
				// same blanked or unblanked, but not the same suspended
				// state
				if (xChild.IsNormal != yChild.IsNormal)
				{
					if (xChild.IsNormal)
					{
						retval = -1;
					}
					else
					{
						retval = 1;
					}
				}
			}

			// case where xChild and yStudent are the on the same platform in the
			// same blanked or unblanked, and suspended state.
			if (SortOrder == SortOrder.Descending)
			{
			    retval *= -1;
			}
			return retval;

		}

		public int Compare(object x, object y)
		{
			int retval = -1;

			if (Column != 0)
			{
				retval = CompareByString(x,y);
			}
			else
			{
				retval = CompareByStatus(x,y);
			}

			return retval;
		}

	}
}
