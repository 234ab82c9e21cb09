/*
 * Binds SyncCommandTask to command IdmTeachersAssistants and string key MenuTeachersAssistants,
 * which share the number 33096.
 */
using System.Windows.Input;
using IxlaZa.Wms.Teacher.CommandBus;

namespace IxlaZa.Wms.Teacher.ConsoleTask
{
    public class ManageTeachersAssistantTask : SyncCommandTask, ICommand
    {
        public ManageTeachersAssistantTask() : base(WmsApiCommand.IdmTeachersAssistants, StringTableKey.MenuTeachersAssistants)
        {

        }
    }
}
