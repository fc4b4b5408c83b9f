// Stand-in for the phone's Silverlight runtime: the dispatcher that runs the app's handlers one
// after another, the end of the app on an unhandled exception, and the phone's input and output.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows;

namespace Microsoft.Phone
{
    internal static class PhoneRuntime
    {
        internal static TextReader In = TextReader.Null;
        internal static TextWriter Out = TextWriter.Null;
        internal static bool Running;
        internal static bool Echo;
        static readonly Queue<Action> queue = new Queue<Action>();

        /// <summary>Runs the action after the running handler returns, as the dispatcher does.</summary>
        internal static void Post(Action action)
        {
            queue.Enqueue(action);
        }

        /// <summary>Runs a handler of the app, then whatever it posted, while the app runs.</summary>
        internal static void Run(Action action)
        {
            Invoke(action);
            while (Running && queue.Count > 0)
                Invoke(queue.Dequeue());
        }

        static void Invoke(Action action)
        {
            if (!Running)
                return;
            try
            {
                action();
            }
            catch (Exception ex)
            {
                while (ex is TargetInvocationException && ex.InnerException != null)
                    ex = ex.InnerException;
                var args = new ApplicationUnhandledExceptionEventArgs(ex, false);
                Application.Current?.RaiseUnhandledException(args);
                if (!args.Handled)
                    Close("unhandled " + ex.GetType().Name + ": " + ex.Message);
            }
        }

        internal static void Close(string why)
        {
            if (!Running)
                return;
            Running = false;
            queue.Clear();
            Out.WriteLine("[the app closed: " + why + "]");
        }

        /// <summary>The user's next input line, for a message box or a chooser.</summary>
        internal static string ReadLine()
        {
            var line = In.ReadLine()?.Trim();
            if (Echo && line != null)
                Out.WriteLine("> " + line);
            return line;
        }
    }
}
