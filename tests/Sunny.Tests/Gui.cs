/*
 * Lets the tests drive the program's Windows Forms code. Work runs on an STA thread, private
 * fields and event handlers are reached by reflection, and modal dialogs are answered from a
 * timer. ProgramFiles rewrites the program's XML files before each test: a Root file listing the
 * tabs, and one file of tool entries per tab, which the main form reads when it is built.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Sunny.Lib;

namespace Sunny.Tests
{
    /// <summary>Drives the program's forms in a test: STA threads, private members, and the modal dialogs they open.</summary>
    public static class Gui
    {
        public static void Sta(Action action)
        {
            // The thread stores its exception here; after Join it is rethrown on the calling
            // thread so a failed assertion fails the test, with the original kept as the inner
            // exception.
            Exception error = null;
            var thread = new Thread(() =>
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    error = ex;
                }
            });
            // Windows Forms controls and modal dialogs need a single-threaded apartment.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (error != null)
            {
                throw new Exception(error.Message, error);
            }
        }

        public static T Get<T>(object owner, string field)
        {
            // Finds a private instance field on the object's runtime type; a wrong name makes
            // GetField return null, and the call then throws.
            return (T)owner.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        public static void Call(object owner, string method)
        {
            // Calls a private event handler with the object itself as sender and empty event args,
            // as a click would.
            owner.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(owner, new object[] { owner, EventArgs.Empty });
        }

        /// <summary>Runs the action; each modal form that it opens is answered and its message (or title) returned.</summary>
        public static List<string> Answering(Func<Form, DialogResult> answer, Action action)
        {
            var messages = new List<string>();
            // Forms already open before the action are never answered.
            var known = new HashSet<Form>(Application.OpenForms.Cast<Form>());
            // A Windows Forms timer ticks through this thread's message loop, which a modal dialog
            // keeps running, so a tick can close the dialog the action is blocked in.
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // known.Add is true only for a form not seen before, so each dialog is answered
                // once; ToList takes a copy because setting DialogResult closes the form.
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal && known.Add(f)).ToList())
                {
                    FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    // Forms with a private msgbox_text field report that text; any other form
                    // reports its title.
                    messages.Add(text == null ? form.Text : (string)text.GetValue(form));
                    form.DialogResult = answer(form);
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Dispose();
            }

            return messages;
        }

        public static List<string> Answering(DialogResult result, Action action)
        {
            return Answering(form => result, action);
        }
    }

    /// <summary>The program's XML files beside the running tests, written anew for each test.</summary>
    public static class ProgramFiles
    {
        public static readonly string Config = Path.Combine(EnvironmentHelper.CurrentExecuteDir, "Config");

        public static string Tool(string id, string name, string display, string path)
        {
            return string.Format("<ToolInfo><Id>{0}</Id><ToolName>{1}</ToolName><ToolDisplayName>{2}</ToolDisplayName><ToolPath>{3}</ToolPath></ToolInfo>", id, name, display, path);
        }

        public static void Write(string file, string root, string body)
        {
            // The body is inserted as is after a fixed utf-8 declaration, so values given to Tool
            // must not contain XML markup characters.
            File.WriteAllText(Path.Combine(Config, file + ".xml"), "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<" + root + ">" + body + "</" + root + ">");
        }

        public static void Reset(params string[] toolsOfTheToolsTab)
        {
            // HotKeys.xml is kept, and every other XML file in Config is deleted so no tab file
            // survives from an earlier test.
            foreach (string file in Directory.GetFiles(Config, "*.xml").Where(f => Path.GetFileName(f) != "HotKeys.xml"))
            {
                File.Delete(file);
            }
            // Root lists the Common and Tools tabs; Common holds one Notepad tool, Tools holds the
            // given entries, and TabTemplete stays empty.
            Write("Root", "XMLFileInfos", "<XMLFileInfo><FileName>Common</FileName></XMLFileInfo><XMLFileInfo><FileName>Tools</FileName></XMLFileInfo>");
            Write("Common", "ToolInfos", Tool("1", "notepad.exe", "Notepad", "%SystemRoot%\\System32"));
            Write("Tools", "ToolInfos", string.Concat(toolsOfTheToolsTab));
            Write("TabTemplete", "ToolInfos", "");
        }

        public static string TabsInRoot()
        {
            return string.Join(",", XMLHelperUtility.GetXML_XmlNodeReader("FileName", Path.Combine(Config, "Root.xml")));
        }

        public static string ToolsIn(string tab)
        {
            return string.Join(",", XMLHelperUtility.GetXML_XmlNodeReader("ToolDisplayName", Path.Combine(Config, tab + ".xml")));
        }

        /// <summary>A folder of its own with a script that writes the folder it runs in to started.txt.</summary>
        public static string ScriptFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "sunny-tools-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string script = Path.Combine(folder, "hello.bat");
            // Despite the .bat name this is a shell script: pwd records the folder the tool was
            // started in, and chmod makes it runnable.
            File.WriteAllText(script, "#!/bin/sh\npwd > started.txt\n");
            System.Diagnostics.Process.Start("chmod", "+x " + script).WaitForExit();
            return folder;
        }
    }
}
