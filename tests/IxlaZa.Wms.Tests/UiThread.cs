using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

namespace IxlaZa.Wms.Tests
{
    /// <summary>
    /// A UI thread with a message loop, as the dashboard has. Before its loop runs it builds the
    /// dashboard stand-in's window, which creates the classroom tab through the plug-in's start
    /// class (the tab tests show it), and a student list of its own for the rule tests. (Mono
    /// leaves cross-thread calls on a process's first ListView hanging when that list is made
    /// inside an Invoke, so they are made before the loop, as the dashboard does.)
    /// </summary>
    static class UiThread
    {
        static Form loop;
        static Dashboard.DashboardWindow window;
        static IxlaZa.Wms.Plugin.StudentListView.ListView studentList;

        static Form Loop
        {
            get
            {
                Start();
                return loop;
            }
        }

        static void Start()
        {
            if (loop != null)
            {
                return;
            }
            var ready = new ManualResetEventSlim();
            Exception failure = null;
            var thread = new Thread(() =>
            {
                try
                {
                    window = new Dashboard.DashboardWindow();
                    studentList = new IxlaZa.Wms.Plugin.StudentListView.ListView { View = View.Details, Dock = DockStyle.Fill };
                    loop = new Form { ShowInTaskbar = false, Text = "test UI thread" };
                    loop.Controls.Add(studentList);
                    loop.Load += (s, e) => ready.Set();
                    Application.Run(loop);
                }
                catch (Exception e) when (!ready.IsSet)
                {
                    // The test host swallows an exception on this thread, so the waiting test
                    // gets it (no display, for instance) instead of waiting for ever.
                    loop = null;
                    failure = e;
                    ready.Set();
                }
            });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            ready.Wait();
            if (failure != null)
            {
                throw new InvalidOperationException("the test UI thread did not start", failure);
            }
        }

        public static void Do(Action action)
        {
            Loop.Invoke(action);
        }

        public static T Get<T>(Func<T> function)
        {
            return (T)Loop.Invoke(function);
        }

        public static Dashboard.DashboardWindow Window
        {
            get
            {
                Start();
                return window;
            }
        }

        public static IxlaZa.Wms.Plugin.StudentListView.ListView StudentList
        {
            get
            {
                Start();
                return studentList;
            }
        }

        public static Form OpenForm(Func<Form, bool> match)
        {
            return Get(() => Application.OpenForms.Cast<Form>().FirstOrDefault(match));
        }
    }

    /// <summary>
    /// Runs test collections in the order of their names and the tests of a class in the order
    /// they are written, since the classroom tab is one per process and its tests go through its
    /// life.
    /// </summary>
    public class InOrder : ITestCaseOrderer, ITestCollectionOrderer
    {
        public IEnumerable<TTestCase> OrderTestCases<TTestCase>(IEnumerable<TTestCase> testCases) where TTestCase : ITestCase
        {
            return testCases.OrderBy(t => ((IReflectionMethodInfo)t.TestMethod.Method).MethodInfo.MetadataToken);
        }

        public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> testCollections)
        {
            return testCollections.OrderBy(c => c.DisplayName, StringComparer.Ordinal);
        }
    }
}
