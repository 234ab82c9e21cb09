/*
 * Binds SyncCommandTask to IdmProfileSave and MenuProfileSave, which share the number 33084.
 */
using System.Windows.Input;
using IxlaZa.Wms.Teacher.CommandBus;

namespace IxlaZa.Wms.Teacher.ConsoleTask
{
    public class ProfileSaveTask : SyncCommandTask, ICommand
    {
        public ProfileSaveTask() : base(WmsApiCommand.IdmProfileSave, StringTableKey.MenuProfileSave)
        {

        }
    }
}
