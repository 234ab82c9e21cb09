/*
 * Binds SyncCommandTask to IdmProfileLoad and MenuProfileLoad, which share the number 33085.
 */
using System.Windows.Input;
using IxlaZa.Wms.Teacher.CommandBus;

namespace IxlaZa.Wms.Teacher.ConsoleTask
{
    public class ProfileLoadTask : SyncCommandTask, ICommand
    {
        public ProfileLoadTask() : base(WmsApiCommand.IdmProfileLoad, StringTableKey.MenuProfileLoad)
        {

        }
    }
}
