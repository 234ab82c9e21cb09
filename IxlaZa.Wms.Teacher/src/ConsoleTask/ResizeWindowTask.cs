/*
 * Passes the Win32 WM_SIZE message number (0x0005) to its PostMessageTask base and adds nothing
 * else.
 */
using System.Windows.Input;
using IxlaZa.Wms.Teacher.CommandBus;

namespace IxlaZa.Wms.Teacher.ConsoleTask
{
    public class ResizeWindowTask : PostMessageTask, ICommand
    {
        public ResizeWindowTask()
            : base(WmsApiMessage.WM_SIZE)
        {
        }
    }
}
