using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GalviDex.Tests
{
    /// <summary>
    /// Runs code that opens dialogs and answers each one from a timer, as a user would.
    /// </summary>
    static class Dialogs
    {
        /// <summary>
        /// Runs action; each form shown meanwhile is handed to answer (by default it is closed).
        /// Returns the message text of every form shown, in order.
        /// </summary>
        public static List<string> Answer(Action action, Action<Form> answer = null)
        {
            var texts = new List<string>();
            var seen = new HashSet<Form>();
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f.Visible && seen.Add(f)).ToList())
                    {
                        var field = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                        texts.Add(field != null ? (string)field.GetValue(form) : form.Text);
                        (answer ?? (f => f.Close()))(form);
                    }
                };
                timer.Start();
                action();
            }
            return texts;
        }

        /// <summary>
        /// Starts a program's Main with the given arguments, answering its message boxes.
        /// </summary>
        public static int Run(string program, out List<string> messages, params string[] args)
        {
            var main = Assembly.Load(program).EntryPoint;
            var exitCode = 0;
            messages = Answer(() => exitCode = (int)main.Invoke(null, new object[] { args }));
            return exitCode;
        }

        public static string NewFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "galvidex-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        public static string WriteFile(string path, string text)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }
    }
}
