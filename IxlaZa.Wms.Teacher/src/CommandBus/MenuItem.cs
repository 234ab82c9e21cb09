using System;

namespace IxlaZa.Wms.Teacher.CommandBus
{
    /// <summary>
    /// Class defining properties on a user defined menu item
    /// </summary>
    public class MenuItem
    {

        /// <summary>
        /// Id assigned to the menu item by the target when it's created
        /// </summary>
        [CLSCompliant(false)]
        public UInt32 Id { get; set; }

        /// <summary>
        /// 32 bit value indicating the current state of the menu option.  Use Enabled and Checked to check
        /// for the existence of a specific menu option state.
        /// </summary>
        [CLSCompliant(false)]
        protected UInt32 state;

        /// <summary>
        /// Get the state value directly.  This is provided purely for the serialization process.
        /// </summary>
        [CLSCompliant(false)]
        public UInt32 State { set { state = value; } }

        /// <summary>
        /// True unless the Disabled bit is set in state; all other bits are ignored here.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return ((state & (uint)WmsApiMenuItemState.Disabled) == 0);
            }
        }

        /// <summary>
        /// True when the Checked bit is set in state, whatever the other bits hold.
        /// </summary>
        public bool Checked
        {
            get
            {
                return ((state & (uint)WmsApiMenuItemState.Checked) > 0);
            }
        }
    }
}
