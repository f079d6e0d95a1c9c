/*
 * Drives the program's main form, shortcut controls, tab dialog, log viewer and settings form on
 * STA threads. Before each test the XML files are reset, and modal dialogs are answered through
 * Gui.Answering. Controls are reached by private field name; each tab page holds a TabPageTemplate
 * whose flowLayoutPanel1 contains one ShortCuts control per tool. Window messages are passed by
 * calling the form's protected WndProc directly, so hot keys and system commands need no keyboard.
 * Tests that start a tool wait for its script to write started.txt.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Sunny.Assistant;
using Sunny.Assistant.BaseForm;
using Sunny.Assistant.Menu.Configuration.ViewLog;
using Sunny.Assistant.UI.Menu.Configuration.Settings;
using Sunny.Assistant.UI.TabPage;
using Sunny.Lib;
using Sunny.Lib.DllHelper;
using Sunny.Lib.Xml;
using Xunit;

namespace Sunny.Tests
{
    public class ProgramTests
    {
        private static ShortCuts[] ShortCutsOf(TabPage page)
        {
            // The first control on a tab page is its TabPageTemplate; shortcuts are taken in panel
            // order, which the tests expect to match the entry order in the tab's XML file.
            return Gui.Get<FlowLayoutPanel>(page.Controls[0], "flowLayoutPanel1").Controls.OfType<ShortCuts>().ToArray();
        }

        private static string[] Names(TabPage page)
        {
            return ShortCutsOf(page).Select(s => Gui.Get<Label>(s, "lbDisplay").Text).ToArray();
        }

        private static TabControl Tabs(Main main)
        {
            return Gui.Get<TabControl>(main, "tabContainer");
        }

        private static string Started(string folder)
        {
            string file = Path.Combine(folder, "started.txt");
            // Polls every 50 ms for up to 10 s until the file exists and has content, since the
            // tool runs in its own process; the assertion fails if it never appears.
            Assert.True(PollWaitUtility.PollWait(() => File.Exists(file) && File.ReadAllText(file).Length > 0, TimeSpan.FromMilliseconds(50), TimeSpan.FromSeconds(10)));
            return File.ReadAllText(file).Trim();
        }

        private static void Answer(Form form, string tabName)
        {
            Gui.Get<TextBox>(form, "txtTabName").Text = tabName;
            // Fills the name box and presses OK in the tab dialog; the handler sets the dialog's
            // result itself.
            Gui.Call(form, "btnOK_Click");
        }

        private static void SendMessage(Main main, int msg, int wParam)
        {
            // Reading main.Handle creates the window handle if the form has none yet, so the
            // message targets a real window.
            object[] args = { Message.Create(main.Handle, msg, (IntPtr)wParam, IntPtr.Zero) };
            typeof(Main).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(main, args);
        }

        [Fact]
        public void StartShowsOneTabPerRootEntryWithItsToolsAndRegistersTheHotKeys()
        {
            string tools = ProgramFiles.ScriptFolder();
            ProgramFiles.Reset(ProgramFiles.Tool("1", "hello.bat", "Hello", tools), ProgramFiles.Tool("2", "missing.exe", "Missing", tools));
            Gui.Sta(() =>
            {
                using (var main = new Main())
                {
                    TabControl tabs = Tabs(main);
                    // Tabs follow the FileName order in Root.xml and sit on the right of the
                    // control.
                    Assert.Equal(new[] { "Common", "Tools" }, tabs.TabPages.Cast<TabPage>().Select(p => p.Name));
                    Assert.Equal(TabAlignment.Right, tabs.Alignment);
                    Assert.Equal(new[] { "Notepad" }, Names(tabs.TabPages["Common"]));
                    Assert.Equal(new[] { "Hello", "Missing" }, Names(tabs.TabPages["Tools"]));
                    // Every shortcut gets a 32-pixel icon, including the one whose file does not
                    // exist.
                    Assert.All(ShortCutsOf(tabs.TabPages["Tools"]), s => Assert.Equal(32, Gui.Get<PictureBox>(s, "pbIcon").Image.Width));

                    // A second registration of id 100 is expected to fail, and id 108 unregisters
                    // once and then no longer, showing that Main registered its hot keys when it
                    // was built.
                    Assert.False(User32.RegisterHotKey(main.Handle, 100, User32.KeyModifiers.Alt, Keys.A));
                    Assert.True(User32.UnregisterHotKey(main.Handle, 108));
                    Assert.False(User32.UnregisterHotKey(main.Handle, 108));
                }
            });
        }

        [Fact]
        public void AToolStartsInItsFolderOrSaysItCouldNot()
        {
            string tools = ProgramFiles.ScriptFolder();
            ProgramFiles.Reset(ProgramFiles.Tool("1", "hello.bat", "Hello", tools), ProgramFiles.Tool("2", "missing.exe", "Missing", tools));
            Gui.Sta(() =>
            {
                using (var main = new Main())
                {
                    ShortCuts[] shortcuts = ShortCutsOf(Tabs(main).TabPages["Tools"]);
                    shortcuts[0].Run();
                    // The script must run with the tool's folder as its working directory.
                    Assert.Equal(tools, Started(tools));

                    // The logger writes one file per day, named yyyyMMdd.log, under its FilePath;
                    // the size before is 0 when no file exists yet.
                    string log = Path.Combine(Logger.DefaultFileLogger.FilePath, DateTime.Now.ToString("yyyyMMdd") + ".log");
                    long before = File.Exists(log) ? new FileInfo(log).Length : 0;
                    // Starting a missing tool shows exactly one message box and appends to the
                    // log, so the file grows.
                    Assert.Equal(new[] { "Start the tool error, please refer to the log." }, Gui.Answering(DialogResult.OK, () => shortcuts[1].Run()));
                    Assert.True(new FileInfo(log).Length > before);
                }
            });
        }

        [Fact]
        public void AShortcutsMenuDeletesCopiesToAnotherTabEndsItsProcessAndEditsOnlyBatchFiles()
        {
            string tools = ProgramFiles.ScriptFolder();
            // A copy of sleep under a name only this test uses gives a long-running real process
            // for the end-process menu.
            File.Copy("/bin/sleep", Path.Combine(tools, "sunnynap"));
            Process.Start("chmod", "+x " + Path.Combine(tools, "sunnynap")).WaitForExit();
            ProgramFiles.Reset(ProgramFiles.Tool("1", "hello.bat", "Hello", tools), ProgramFiles.Tool("2", "sunnynap", "Nap", tools), ProgramFiles.Tool("3", "gone.exe", "Gone", tools));
            Gui.Sta(() =>
            {
                using (var main = new Main())
                {
                    TabPage toolsTab = Tabs(main).TabPages["Tools"];
                    ShortCuts[] shortcuts = ShortCutsOf(toolsTab);
                    // The edit menu is offered for the batch file but not for the program without
                    // an extension.
                    Assert.True(Gui.Get<ToolStripMenuItem>(shortcuts[0], "menuEditContent").Available);
                    Assert.False(Gui.Get<ToolStripMenuItem>(shortcuts[1], "menuEditContent").Available);

                    // After the delete the array still holds the old controls, so shortcuts[1]
                    // below is still Nap; the entry is also removed from Tools.xml.
                    Gui.Call(shortcuts[2], "menuDelete_Click");
                    Assert.Equal(new[] { "Hello", "Nap" }, Names(toolsTab));
                    Assert.Equal("Hello,Nap", ProgramFiles.ToolsIn("Tools"));

                    Gui.Call(shortcuts[0], "menuCopy_Click");
                    TabPage common = Tabs(main).TabPages["Common"];
                    // What Mono does when the tab is right-clicked: the tab becomes the menu's source control.
                    var tabMenu = Gui.Get<ContextMenuStrip>(main, "contextMenuStrip2");
                    typeof(ContextMenuStrip).GetMethod("SetSourceControl", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tabMenu, new object[] { common });
                    // Pasting on Common appends the copied Hello both to the page and to
                    // Common.xml.
                    Gui.Call(main, "menuPast_Click");
                    Assert.Equal(new[] { "Notepad", "Hello" }, Names(common));
                    Assert.Equal("Notepad,Hello", ProgramFiles.ToolsIn("Common"));

                    // Sleeps for 30 s; ending the process from the Nap shortcut must make it exit
                    // within 5 s.
                    Process nap = ProcessHelper.StartProcess("sunnynap", tools, "30");
                    Gui.Call(shortcuts[1], "menuEndProcess_Click");
                    Assert.True(nap.WaitForExit(5000));
                }
            });
        }

        [Fact]
        public void TabsAreAddedModifiedAndDeletedButNotReadOnlyOrLastOnes()
        {
            ProgramFiles.Reset();
            Gui.Sta(() =>
            {
                using (var main = new Main())
                {
                    TabControl tabs = Tabs(main);
                    // The answer lambda returns the result that the OK handler already set, so the
                    // dialog closes as the handler decided; adding Work appends it to Root.xml,
                    // creates Work.xml and adds a page.
                    Gui.Answering(form => { Answer(form, "Work"); return form.DialogResult; }, () => Gui.Call(main, "menuTabAdd_Click"));
                    Assert.Equal("Common,Tools,Work", ProgramFiles.TabsInRoot());
                    Assert.True(File.Exists(Path.Combine(ProgramFiles.Config, "Work.xml")));
                    Assert.NotNull(tabs.TabPages["Work"]);

                    tabs.SelectedTab = tabs.TabPages["Work"];
                    // Renaming puts Jobs where Work was in Root.xml, removes Work.xml and renames
                    // both the page and its template control.
                    Gui.Answering(form => { Answer(form, "Jobs"); return form.DialogResult; }, () => Gui.Call(main, "menuTabModify_Click"));
                    Assert.Equal("Common,Tools,Jobs", ProgramFiles.TabsInRoot());
                    Assert.False(File.Exists(Path.Combine(ProgramFiles.Config, "Work.xml")));
                    Assert.Equal("Jobs", tabs.SelectedTab.Name);
                    Assert.Equal("Jobs", tabs.SelectedTab.Controls[0].Name);

                    tabs.SelectedTab = tabs.TabPages["Jobs"];
                    // Cancel on the confirmation keeps the tab; OK removes it from Root.xml and
                    // deletes both its file and its page.
                    Gui.Answering(DialogResult.Cancel, () => Gui.Call(main, "menuTabDelete_Click"));
                    Assert.Equal("Common,Tools,Jobs", ProgramFiles.TabsInRoot());
                    Assert.Equal(new[] { "Are you sure to delete？" }, Gui.Answering(DialogResult.OK, () => Gui.Call(main, "menuTabDelete_Click")));
                    Assert.Equal("Common,Tools", ProgramFiles.TabsInRoot());
                    Assert.False(File.Exists(Path.Combine(ProgramFiles.Config, "Jobs.xml")));
                    Assert.Equal(2, tabs.TabCount);

                    tabs.SelectedTab = tabs.TabPages["Common"];
                    // Common is refused for both modify and delete, each with its own message.
                    Assert.Equal(new[] { "Can't modify Tab \"Common\"" }, Gui.Answering(DialogResult.OK, () => Gui.Call(main, "menuTabModify_Click")));
                    Assert.Equal(new[] { "Can't delete Tab \"Common\"" }, Gui.Answering(DialogResult.OK, () => Gui.Call(main, "menuTabDelete_Click")));
                }
            });

            // With a Root file listing one tab, the next form must refuse any delete.
            ProgramFiles.Write("Root", "XMLFileInfos", "<XMLFileInfo><FileName>Tools</FileName></XMLFileInfo>");
            Gui.Sta(() =>
            {
                using (var main = new Main())
                {
                    // With one tab left, delete refuses before asking for confirmation and
                    // Root.xml is unchanged.
                    Assert.Equal(new[] { "Must left one tab." }, Gui.Answering(DialogResult.OK, () => Gui.Call(main, "menuTabDelete_Click")));
                    Assert.Equal("Tools", ProgramFiles.TabsInRoot());
                }
            });
        }

        [Fact]
        public void TheTabDialogRefusesEmptyAndTakenNamesAndCancelChangesNothing()
        {
            ProgramFiles.Reset();
            Gui.Sta(() =>
            {
                // The dialog is never shown; calling btnOK_Click runs its checks directly, and a
                // failed check leaves DialogResult at None.
                var add = new TabPageEdit(new DialogContext { OperationType = OperationType.Add });
                TextBox name = Gui.Get<TextBox>(add, "txtTabName");
                Assert.Equal(new[] { "Tab name Can't be null or empty." }, Gui.Answering(DialogResult.OK, () => Gui.Call(add, "btnOK_Click")));
                name.Text = "tools";
                // The existing-name check ignores case, so tools clashes with Tools, and Root is
                // refused as existing as well.
                Assert.Equal(new[] { "Tab \"tools\" already exists." }, Gui.Answering(DialogResult.OK, () => Gui.Call(add, "btnOK_Click")));
                name.Text = "Root";
                Assert.Equal(new[] { "Tab \"Root\" already exists." }, Gui.Answering(DialogResult.OK, () => Gui.Call(add, "btnOK_Click")));
                Assert.Equal(DialogResult.None, add.DialogResult);
                name.Text = "New";
                Gui.Call(add, "btnCancel_Click");
                Assert.Equal(DialogResult.Cancel, add.DialogResult);

                var context = new DialogContext { OperationType = OperationType.Modify, OriginalTabName = "Tools" };
                var modify = new TabPageEdit(context);
                // In modify mode the box starts with the original name, and keeping that name is
                // accepted.
                Assert.Equal("Tools", Gui.Get<TextBox>(modify, "txtTabName").Text);
                Gui.Call(modify, "btnOK_Click");
                Assert.Equal(DialogResult.OK, modify.DialogResult);
            });
            // Neither dialog wrote anything: Root.xml still lists two tabs and no New.xml was
            // created.
            Assert.Equal("Common,Tools", ProgramFiles.TabsInRoot());
            Assert.False(File.Exists(Path.Combine(ProgramFiles.Config, "New.xml")));
        }

        [Fact]
        public void RefreshAndRefreshAllReloadFromTheFiles()
        {
            ProgramFiles.Reset(ProgramFiles.Tool("1", "a.exe", "A", "/tmp"));
            Gui.Sta(() =>
            {
                using (var main = new Main())
                {
                    main.Show();
                    TabControl tabs = Tabs(main);
                    tabs.SelectedTab = tabs.TabPages["Tools"];
                    ProgramFiles.Write("Tools", "ToolInfos", ProgramFiles.Tool("1", "a.exe", "A", "/tmp") + ProgramFiles.Tool("2", "b.exe", "B", "/tmp"));
                    // Refresh rereads only the selected tab's file, which now adds B.
                    Gui.Call(main, "menuRefresh_Click");
                    Assert.Equal(new[] { "A", "B" }, Names(tabs.TabPages["Tools"]));

                    ProgramFiles.Write("Root", "XMLFileInfos", "<XMLFileInfo><FileName>Tools</FileName></XMLFileInfo><XMLFileInfo><FileName>More</FileName></XMLFileInfo>");
                    ProgramFiles.Write("More", "ToolInfos", ProgramFiles.Tool("1", "c.exe", "C", "/tmp"));
                    // RefreshAll rebuilds every page from Root.xml, so Common disappears and More
                    // appears with its tool.
                    Gui.Call(main, "menuRefreshAll_Click");
                    Assert.Equal(new[] { "Tools", "More" }, tabs.TabPages.Cast<TabPage>().Select(p => p.Name));
                    Assert.Equal(new[] { "C" }, Names(tabs.TabPages["More"]));
                }
            });
        }

        [Fact]
        public void ViewLogShowsTheNewestLogFirstOrSaysThereIsNone()
        {
            string folder = Path.Combine(Path.GetTempPath(), "sunny-viewlog-" + Guid.NewGuid().ToString("N"));
            // Points the logger at a folder that does not exist yet, so the viewer's empty case
            // shows first.
            Logger.DefaultFileLogger.FilePath = folder;
            try
            {
                Gui.Sta(() => Assert.StartsWith("No log yet", Gui.Get<TextBox>(new ViewLog(), "txtLog").Text));

                Directory.CreateDirectory(folder);
                File.WriteAllText(Path.Combine(folder, "20000101.log"), "old entry");
                // This writes today's file, which the viewer must show before the older
                // 20000101.log; each older file follows under a heading with its name.
                Logger.DefaultFileLogger.LogInformation("new entry");
                Gui.Sta(() =>
                {
                    TextBox log = Gui.Get<TextBox>(new ViewLog(), "txtLog");
                    Assert.True(log.ReadOnly);
                    Assert.True(log.Text.IndexOf("new entry") < log.Text.IndexOf("==== 20000101.log ===="));
                    Assert.Contains("old entry", log.Text);
                });
            }
            finally
            {
                // Reset to null so later tests do not log into the temporary folder.
                Logger.DefaultFileLogger.FilePath = null;
            }
        }

        [Fact]
        public void SettingsSaveEachHotKeyBackToItsNode()
        {
            string file = Path.Combine(ProgramFiles.Config, "HotKeys.xml");
            // The shipped HotKeys.xml is kept in memory and written back in finally, since saving
            // changes it.
            string shipped = File.ReadAllText(file);
            try
            {
                Gui.Sta(() =>
                {
                    var settings = new SettingsMain();
                    settings.Show();
                    DataGridView grid = Gui.Get<DataGridView>(settings, "dgvHotKeys");
                    // One grid row for each of the nine hot keys, and the second key column offers
                    // every entry of Const.SecondKeyList.
                    Assert.Equal(9, grid.Rows.Count);
                    Assert.Equal(Const.SecondKeyList.Length, Gui.Get<DataGridViewComboBoxColumn>(settings, "colSecondKey").Items.Count);
                    grid.Rows[0].Cells["colPrimaryKey"].Value = "Control";
                    grid.Rows[8].Cells["colEnabled"].Value = false;
                    Assert.Equal(new[] { "Saved." }, Gui.Answering(DialogResult.OK, () => Gui.Call(settings, "btnSave_Click")));
                    settings.Close();
                });

                // Reading back by XPath shows that only the edited values changed:
                // DefaultPrimaryKey stays Alt, eight keys stay enabled, and ids 100 to 108 keep
                // their order.
                var saved = XMLSerializerHelper.DeserializeListByXPath<HotKey>(HotKey.XPath, file);
                Assert.Equal("Control", saved[0].PrimaryKey);
                Assert.Equal("Alt", saved[0].DefaultPrimaryKey);
                Assert.False(saved[8].Enabled);
                Assert.Equal(8, saved.Count(h => h.Enabled));
                Assert.Equal(new[] { 100, 101, 102, 103, 104, 105, 106, 107, 108 }, saved.Select(h => h.KeyId));
            }
            finally
            {
                File.WriteAllText(file, shipped);
            }
        }

        [Fact]
        public void HotKeysTrayAndWindowButtonsShowHideMoveAndRun()
        {
            string tools = ProgramFiles.ScriptFolder();
            ProgramFiles.Reset(ProgramFiles.Tool("1", "hello.bat", "Hello", tools));
            const int WM_HOTKEY = 0x0312, WM_SYSCOMMAND = 0x0112;
            Gui.Sta(() =>
            {
                using (var main = new Main())
                {
                    main.Show();
                    // Hot key 101 hides the form and 100 shows it again; system command 0xF020
                    // hides it as well.
                    SendMessage(main, WM_HOTKEY, 101);
                    Assert.False(main.Visible);
                    SendMessage(main, WM_HOTKEY, 100);
                    Assert.True(main.Visible);
                    SendMessage(main, WM_SYSCOMMAND, 0xF020);
                    Assert.False(main.Visible);
                    Gui.Call(main, "conMenuShow_Click");
                    // The close button as Mono sends it: SC_CLOSE, then WM_CLOSE
                    SendMessage(main, WM_SYSCOMMAND, 0xF060);
                    // Closing after SC_CLOSE hides the form instead of disposing it, and the tray
                    // menu's show and hide still work afterwards.
                    main.Close();
                    Assert.False(main.Visible);
                    Assert.False(main.IsDisposed);
                    Gui.Call(main, "conMenuShow_Click");
                    Gui.Call(main, "conMenuHide_Click");
                    Assert.False(main.Visible);
                    main.Show();

                    TabControl tabs = Tabs(main);
                    // Hot key 104 moves to the next tab and wraps from the last back to the first,
                    // while 103 moves back.
                    SendMessage(main, WM_HOTKEY, 104);
                    Assert.Equal(1, tabs.SelectedIndex);
                    SendMessage(main, WM_HOTKEY, 104);
                    Assert.Equal(0, tabs.SelectedIndex);
                    SendMessage(main, WM_HOTKEY, 103);
                    Assert.Equal(1, tabs.SelectedIndex);

                    var template = (TabPageTemplate)tabs.SelectedTab.Controls[0];
                    // Making the first shortcut the template's active control gives hot key 108 a
                    // tool to run.
                    template.ActiveControl = ShortCutsOf(tabs.SelectedTab)[0];
                    SendMessage(main, WM_HOTKEY, 108);
                    Assert.Equal(tools, Started(tools));

                    // Hot key 102 and the tray Exit item each ask for confirmation; Cancel keeps
                    // the form, and OK on Exit disposes it.
                    Assert.Equal(new[] { "Are you sure to exit 'Sunny Assistant'？" }, Gui.Answering(DialogResult.Cancel, () => SendMessage(main, WM_HOTKEY, 102)));
                    Assert.Equal(new[] { "Are you sure quit？" }, Gui.Answering(DialogResult.Cancel, () => Gui.Call(main, "conMenuExit_Click")));
                    Assert.True(main.Visible);
                    Gui.Answering(DialogResult.OK, () => Gui.Call(main, "conMenuExit_Click"));
                    Assert.True(main.IsDisposed);
                }
            });
        }
    }
}
