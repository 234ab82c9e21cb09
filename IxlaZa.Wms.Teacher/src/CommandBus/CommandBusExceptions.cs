/*
 * Empty exceptions Pipe throws for aborted commands and failed synchronization.
 */
using System;

namespace IxlaZa.Wms.Teacher.CommandBus
{
    public class AbortedException : Exception
    {
    }

    public class SynchronizationException : Exception
    {
    }
}
