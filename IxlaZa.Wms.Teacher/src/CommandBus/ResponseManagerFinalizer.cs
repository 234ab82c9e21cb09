/*
 * Queues response event arguments from any thread and hands them, in batches, to a ResponseManager
 * on one dedicated thread. FinalizeResponse appends under a mutex and then signals an auto-reset
 * event. FinalizeThreadHandler is started with an object array holding this finalizer and the
 * manager. Each time it wakes, it empties the whole queue under the same mutex and dispatches each
 * item by its runtime type. Stop signals a second event that ends the loop once the current batch
 * is done.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Threading;

namespace IxlaZa.Wms.Teacher.CommandBus
{
    public class ResponseManagerFinalizer
    {
        private List<EventArgs> Responses
        {
            get;
            set;
        }

        private Mutex ResponseMutex
        {
            get;
            set;
        }

        private AutoResetEvent ResponseEvent
        {
            get;
            set;
        }

        private AutoResetEvent StopEvent
        {
            get;
            set;
        }

        public ResponseManagerFinalizer(ResponseManager manager)
        {
            Responses = new List<EventArgs>();
            ResponseMutex = new Mutex();
            ResponseEvent = new AutoResetEvent(false);
            StopEvent = new AutoResetEvent(false);
        }

        public void Stop()
        {
            StopEvent.Set();
        }

        public void FinalizeResponse(EventArgs ea)
        {
            // The wait has no time limit. The mutex is released in finally, so a throwing Add
            // cannot leave it held.
            ResponseMutex.WaitOne(-1);
            try
            {
                Responses.Add(ea);
            }
            finally
            {
                ResponseMutex.ReleaseMutex();
            }
            // The event is set after the mutex is released. Because it auto-resets, several adds
            // made before the thread wakes cause one wake-up, and that wake-up drains all of them.
            ResponseEvent.Set();
        }

        public static void FinalizeThreadHandler(object args)
        {
            ResponseManagerFinalizer rmf = ((object[])args)[0] as ResponseManagerFinalizer;
            ResponseManager rm = ((object[])args)[1] as ResponseManager;
            WaitHandle[] events = new WaitHandle[2];
            events[0] = rmf.ResponseEvent;
            events[1] = rmf.StopEvent;
            // WaitAny returns the lowest signaled index. When both events are set, the pending
            // batch (index 0) is handled first, and the stop (index 1) ends the loop on the next
            // wait.
            int waitResult = WaitHandle.WaitAny(events, Timeout.Infinite);
            while (waitResult == 0)
            {
                // The queue is copied and cleared under the mutex, so the handlers below run
                // without holding it and producers can keep adding meanwhile.
                List<EventArgs> dequeuedResponses = new List<EventArgs>();
                rmf.ResponseMutex.WaitOne(-1);
                try
                {
                    foreach (EventArgs ea in rmf.Responses)
                    {
                        dequeuedResponses.Add(ea);
                    }
                    rmf.Responses.Clear();
                }
                finally
                {
                    rmf.ResponseMutex.ReleaseMutex();
                }
                //At this point further calls to finalize will build a new generation list while we're invoking
                //events - No one should block on the UI, so as the we exit one iteration of this loop, it 
                //should already be time to join when we hit this method again.
                foreach (EventArgs ea in dequeuedResponses)
                {
                    // Each argument is tested against every handled type. An argument matching
                    // none of them, such as UpdatedStringTableResponseEventArgs, is dropped
                    // without notice.
                    StudentListChangedEventArgs strc = ea as StudentListChangedEventArgs;
                    if (strc != null)
                    {
                        rm.OnStudentListChanged(strc);
                    }
                    UpdateMenusResponseEventArgs umr = ea as UpdateMenusResponseEventArgs;
                    if (umr != null)
                    {
                        rm.OnUpdateMenus(umr);
                    }
                    SelectStudentsResponseEventArgs sr = ea as SelectStudentsResponseEventArgs;
                    if (sr != null)
                    {
                        rm.OnSelectStudents(sr);
                    }
                    UpdateConsoleStatusResponseEventArgs ucs = ea as UpdateConsoleStatusResponseEventArgs;
                    if (ucs != null)
                    {
                        rm.OnUpdateConsole(ucs);
                    }
                    AddedStatusMessageEventArgs asms = ea as AddedStatusMessageEventArgs;
                    if (asms != null)
                    {
                        rm.OnAddStatusMessage(asms);
                    }
                }
                waitResult = WaitHandle.WaitAny(events, Timeout.Infinite);
            }
        }
    }
}
