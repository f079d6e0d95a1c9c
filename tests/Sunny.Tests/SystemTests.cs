/*
 * Exercises the registry, service, panel-binding and logging helpers against the machine state
 * they really touch. The registry tests create a scratch subkey under each hive and delete it in a
 * finally block. The service test registers and unregisters a service, then creates its key under
 * LocalMachine by hand before removing it. The UI test binds a model onto nested WinForms controls
 * and reads it back. The logging tests write to fresh temp folders, to a Mono event log kept in
 * files through an environment variable, and through the shared default file logger, and put the
 * process-wide settings back afterwards.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Sunny.Lib;
using Xunit;

namespace Sunny.Tests
{
    public class RegistryAndServiceTests
    {
        /// <summary>
        /// Scratch subkey, relative to whichever root is being tested; it is created and torn down
        /// by the test itself.
        /// </summary>
        private const string SubKey = @"Software\SunnyTests";

        [Fact]
        public void ValuesAreInsertedReadUpdatedAndDeletedUnderEachRoot()
        {
            // Runs the whole insert, read, update and delete cycle once for every RootKeyType
            // member.
            foreach (RootKeyType root in Enum.GetValues(typeof(RootKeyType)))
            {
                // The enum's numeric value indexes this hive array, so the members must run 0 to 4
                // in this order; for example a member with value 2 opens CurrentUser.
                RegistryKey rootKey = RegistryKey.OpenBaseKey(new[] { RegistryHive.ClassesRoot, RegistryHive.CurrentConfig, RegistryHive.CurrentUser, RegistryHive.LocalMachine, RegistryHive.Users }[(int)root], RegistryView.Default);
                // The helper's insert needs an existing key (see the missing-key case below), so
                // the subkey is made first and its handle closed at once.
                rootKey.CreateSubKey(SubKey).Close();
                try
                {
                    // The helper is given the lower-cased enum name as its root, so that spelling
                    // must be accepted.
                    string name = root.ToString().ToLowerInvariant();
                    Assert.True(RegEditHelper.InsertValue(name, SubKey, "v", "1"));
                    Assert.Equal("1", RegEditHelper.GetKeyValue(name, SubKey, "v"));
                    Assert.True(RegEditHelper.UpdateValue(name, SubKey, "v", "2"));
                    Assert.Equal("2", RegEditHelper.GetKeyValue(name, SubKey, "v"));
                    Assert.True(RegEditHelper.DeleteValue(name, SubKey, "v"));
                    // A second delete of a value that is already gone is still expected to report
                    // true.
                    Assert.True(RegEditHelper.DeleteValue(name, SubKey, "v"));
                    Assert.Null(RegEditHelper.GetKeyValue(name, SubKey, "v"));
                }
                finally
                {
                    // Removes the scratch key even when an assertion fails, so the next root and
                    // later runs start clean.
                    rootKey.DeleteSubKeyTree(SubKey);
                }
            }
        }

        [Fact]
        public void MissingRootsKeysAndNamesAnswerNullOrFalse()
        {
            Assert.Null(RegEditHelper.GetKeyValue("HKEY_NONE", SubKey, "v"));
            Assert.Null(RegEditHelper.GetKeyValue("HKEY_CURRENT_USER", @"Software\NoSuchSunnyKey", "v"));
            Assert.Null(RegEditHelper.GetKeyValue("HKEY_CURRENT_USER", SubKey, ""));
            Assert.False(RegEditHelper.InsertValue("HKEY_CURRENT_USER", @"Software\NoSuchSunnyKey", "v", "1"));
            Assert.False(RegEditHelper.UpdateValue("HKEY_CURRENT_USER", SubKey, "", "1"));
            Assert.False(RegEditHelper.DeleteValue("", SubKey, "v"));
        }

        [Fact]
        public void ServicesRegisterOnceUnregisterOnceAndKeepTheirRunType()
        {
            const string name = "SunnyTestService";
            // Registering the same name a second time must fail, and so must a second unregister.
            Assert.True(Register.RegistService("/usr/bin/true", name, "Sunny test", "A test service", Register.SERVICE_DEMAND_START));
            Assert.False(Register.RegistService("/usr/bin/true", name, "Sunny test", "Again", Register.SERVICE_DEMAND_START));
            Assert.True(Register.UnRegistService(name));
            Assert.False(Register.UnRegistService(name));

            // The run type is read from and written to the service's key under LocalMachine, so
            // the test creates that key directly instead of a real service.
            string key = @"SYSTEM\CurrentControlSet\Services\" + name;
            Registry.LocalMachine.CreateSubKey(key).Close();
            try
            {
                // The start type is written as a number and read back as the string "4".
                Assert.True(Register.ChangeServiceRunType(name, 4));
                Assert.Equal("4", Register.GetServiceRunType(name));
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(key);
            }

            // Once the key is gone the run type comes back as an empty string, not null, and
            // start, stop and pause all answer false for the missing service.
            Assert.Equal("", Register.GetServiceRunType(name));
            Assert.False(Register.StartService(name));
            Assert.False(Register.StopService(name));
            Assert.False(Register.PauseService(name));
        }
    }

    public class UITests
    {
        /// <summary>
        /// One property of each kind the binder is tested with: text, number, flag, enum, nested
        /// object and date; Tag has no matching control.
        /// </summary>
        public class Model
        {
            public string Name { get; set; }
            public int Age { get; set; }
            public bool Active { get; set; }
            public DayOfWeek Day { get; set; }
            public Address Home { get; set; }
            public DateTime Born { get; set; }
            public object Tag { get; set; }
        }

        [Fact]
        public void AnObjectBindsToThePanelsControlsAndReadsBackNestedToo()
        {
            var panel = new Panel();
            var inner = new Panel();
            panel.Controls.Add(inner);
            // Controls are named "ctrl_" plus the property name, with an underscore for each
            // nested level, so ctrl_Home_City stands for Home.City; they sit in an inner panel to
            // show that the search goes into child containers.
            foreach (string name in new[] { "ctrl_Name", "ctrl_Age", "ctrl_Home_City", "ctrl_Born" })
            {
                inner.Controls.Add(new TextBox { Name = name });
            }
            panel.Controls.Add(new ComboBox { Name = "ctrl_Day" });
            var active = new CheckBox { Name = "ctrl_Active" };
            panel.Controls.Add(active);

            var born = new DateTime(2000, 1, 2);
            // Tag has no control at all, so binding must skip properties that have none.
            UIHelper.BindDataToPanel(new Model { Name = "Ann", Age = 30, Active = true, Day = DayOfWeek.Friday, Home = new Address { City = "X" }, Born = born }, panel);
            Assert.Equal("X", panel.Controls.Find("ctrl_Home_City", true)[0].Text);
            // The enum is shown in the combo box by its member name.
            Assert.Equal("Friday", panel.Controls.Find("ctrl_Day", true)[0].Text);
            Assert.True(active.Checked);

            // Padding around the number checks that reading back trims the text before parsing it
            // into Age.
            panel.Controls.Find("ctrl_Age", true)[0].Text = " 31 ";
            Model back = UIHelper.GetDataFromPanel<Model>(panel);
            Assert.Equal("Ann", back.Name);
            Assert.Equal(31, back.Age);
            Assert.True(back.Active);
            Assert.Equal(DayOfWeek.Friday, back.Day);
            Assert.Equal("X", back.Home.City);
            // The date must survive being written into a TextBox and parsed back out.
            Assert.Equal(born, back.Born);

            // Binding a fresh model must clear what the earlier bind left: an empty string for a
            // null Name and unchecked for false.
            UIHelper.BindDataToPanel(new Model(), panel);
            Assert.Equal("", panel.Controls.Find("ctrl_Name", true)[0].Text);
            Assert.False(active.Checked);
        }
    }

    public class LoggingTests
    {
        /// <summary>
        /// Reads the file named after today's local date in yyyyMMdd form, the name the file logger
        /// is expected to write to.
        /// </summary>
        private static string TodaysLog(string folder)
        {
            return File.ReadAllText(Path.Combine(folder, DateTime.Now.ToString("yyyyMMdd") + ".log"));
        }

        [Fact]
        public void FileLoggerWritesErrorsAndInformationWithOrWithoutHeader()
        {
            // With nothing set, the default logger writes to a Log folder beside the running
            // executable.
            Assert.Equal(Path.Combine(EnvironmentHelper.CurrentExecuteDir, "Log"), Logger.DefaultFileLogger.FilePath);

            // A unique folder that does not exist yet, so reading from it afterwards also shows
            // that the logger creates it.
            string folder = Path.Combine(Path.GetTempPath(), "sunny-log-" + Guid.NewGuid().ToString("N"));
            var logger = new FileLogger { FilePath = folder };
            try
            {
                // Throwing, rather than only constructing the exception, gives it a stack trace,
                // which line three of the log must contain.
                throw new InvalidOperationException("boom");
            }
            catch (Exception ex)
            {
                logger.LogError(ex);
            }
            logger.LogInformation("hello");
            logger.WithHeader = false;
            logger.LogInformation("bare");

            // Expected layout: a header ending in [Error], the message, and the stack trace; then
            // a header ending in [Information] and "hello"; then "bare" alone once headers are
            // off.
            string[] lines = TodaysLog(folder).Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            Assert.EndsWith("[Error]", lines[0]);
            Assert.Equal("boom", lines[1]);
            Assert.Contains("FileLoggerWritesErrorsAndInformationWithOrWithoutHeader", lines[2]);
            Assert.EndsWith("[Information]", lines[3]);
            Assert.Equal("hello", lines[4]);
            Assert.Equal("bare", lines[5]);
        }

        [Fact]
        public void WindowsLoggerWritesToTheEventLogThatMonoKeepsInFiles()
        {
            string folder = Path.Combine(Path.GetTempPath(), "sunny-eventlog-" + Guid.NewGuid().ToString("N"));
            string before = Environment.GetEnvironmentVariable("MONO_EVENTLOG_TYPE");
            // Points Mono's event log at files under a fresh folder, so entries can be written and
            // read back without a system event log.
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + folder);
            try
            {
                new WindowsLogger().LogError(new Exception("event boom"));
                new WindowsLogger { WindowEventSource = "Sunny Test Source", WindowEventID = 7 }.LogInformation("event hello");

                // Both loggers are expected to write into the log named by DefaultLogName,
                // whatever their source.
                EventLogEntry[] entries = new EventLog(WindowsLogger.DefaultLogName).Entries.Cast<EventLogEntry>().ToArray();
                // Messages are prefixed "[Message]:", and an error also carries a "[StackTrace]:"
                // section.
                EventLogEntry error = entries.Single(e => e.Message.StartsWith("[Message]:event boom"));
                Assert.Equal(EventLogEntryType.Error, error.EntryType);
                Assert.Equal(WindowsLogger.DefaultEventSource, error.Source);
                Assert.Contains("[StackTrace]:", error.Message);
                EventLogEntry info = entries.Single(e => e.Message == "[Message]:event hello");
                Assert.Equal(EventLogEntryType.Information, info.EntryType);
                Assert.Equal("Sunny Test Source", info.Source);
            }
            finally
            {
                // Restores the earlier value; when it was unset, passing null removes the variable
                // again.
                Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", before);
            }
        }

        [Fact]
        public void PerfTracerFlushesItsStepsThroughTheFileLogger()
        {
            // The folder the tracer's log is read from, made absolute by the platform's path
            // rules.
            string folder = Path.GetFullPath(@"D:\PerfTracer");
            try
            {
                // With 1000 as the first argument, the two near-instant steps are expected to
                // flush at Verbose.
                PerfTracer.Init(1000, "tag");
                using (new PerfTraceScope("load"))
                {
                }
                using (new PerfTraceScope("save"))
                {
                }
                Guid guid = Guid.NewGuid();
                PerfTracer.Flush("api", guid, "partner");

                string[] log = TodaysLog(folder).Split(new[] { Environment.NewLine }, StringSplitOptions.None);
                // The first line is a summary of tag, api, partner, an L value of digits and the
                // guid, and each step follows on its own line in the order the scopes ran.
                Assert.Matches(@"^\[Verbose\] tag, api:api, partner:partner, L:\d+, guid:" + guid + "$", log[0]);
                Assert.StartsWith("load, st:", log[1]);
                Assert.StartsWith("save, st:", log[2]);
                Assert.Contains(", L:", log[2]);
                // Flushing leaves the tracer's elapsed time at zero.
                Assert.Equal(0, PerfTracer.GetElapsedMillisecond());

                // Passing -1 makes the same flush come out at Warning instead of Verbose.
                PerfTracer.Init(-1, "slow");
                PerfTracer.Flush("api", guid, "partner");
                Assert.Contains("[Warning] slow, api:api", TodaysLog(folder));
            }
            finally
            {
                // The flush writes through the shared default file logger, so its path and header
                // switch are put back for the other tests.
                Logger.DefaultFileLogger.FilePath = null;
                Logger.DefaultFileLogger.WithHeader = true;
                if (Directory.Exists(folder))
                {
                    Directory.Delete(folder, true);
                }
            }
        }
    }
}
