/*
 * Builds a tray-resident launcher window with one tab per file listed in the root XML config, each
 * tab hosting a non-top-level TabPageTemplate form. Hotkeys are read from a hotkey XML file and
 * registered against this window's handle, and WndProc dispatches WM_HOTKEY messages by their id
 * (100–108) to show, hide, exit, switch tabs, move focus or run the focused shortcut. Keys of type
 * "1" stay registered for the life of the window, while keys of type "2" are re-registered on
 * Activated and dropped on Deactivate. Minimizing or closing only hides the window; exit goes
 * through Application.Exit. The tab context menu adds, renames, deletes or pastes tools, and
 * delete and refresh rebuild the tabs from the XML.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using Sunny.Lib;
using Sunny.Lib.Xml;
using Sunny.Assistant.Menu.Configuration.ViewLog;
using Sunny.Lib.DllHelper;
using Sunny.Assistant.UI.Menu.Configuration.Settings;

namespace Sunny.Assistant
{
    public partial class Main : Form
    {
        public Main()
        {
            InitializeComponent();

            // Runs after InitializeComponent because registration passes this.Handle, and with the
            // default isAll it registers both global (type "1") and in-window (type "2") keys.
            RegisterHotKeys();

            SetTabStyle();
            LoadAllPageContent();
        }


        //  设置tab标签样式
        private void SetTabStyle()
        {
            // Overrides the Left alignment that the designer sets.
            this.tabContainer.Alignment = TabAlignment.Right;
        }

        /// <summary>
        /// 加载顶层菜单
        /// </summary>
        private void LoadAllPageContent()
        {
            //先清空全部Panel
            this.tabContainer.SelectedIndex = -1; // Mono 的 TabControl 清空时仍持有旧的选中索引，先取消选中
            this.tabContainer.TabPages.Clear();
            //获取根目录
            string rootFullPath = string.Format(Const.Root_ConfigFile_FullPath, Const.RootXmlName);
            // Each entry's FileName becomes both the key and the caption of one tab, so the root
            // XML's order sets the tab order.
            List<XMLFileInfo> fileList = XMLSerializerHelper.DeserializeListByXPath<XMLFileInfo>(XMLFileInfo.XPath2, rootFullPath);

            fileList.ForEach(fileInfo =>
            {
                string tabKey = fileInfo.FileName;
                // A duplicate FileName finds the page created for the earlier entry and rebuilds
                // it, so duplicates yield a single tab.
                LoadTabPageContent(tabKey);
            });
        }

        /// <summary>
        /// 加载指定tabName的工具标签
        /// </summary>
        /// <param name="tabName"></param>
        private void LoadTabPageContent(string tabName)
        {
            // The key indexer matches on Name, which is why new pages set Name equal to the
            // caption; a miss returns null.
            TabPage _tPage = this.tabContainer.TabPages[tabName];
            if (null == _tPage)
            {
                _tPage = new TabPage(tabName) { Name = tabName };
                this.tabContainer.TabPages.Add(_tPage);
            }
            else
            {
                // Reloading an existing page drops its old template before a fresh one is added,
                // so a refresh never stacks two templates.
                _tPage.Controls.Clear();
            }
            // TopLevel must be false before a Form can be placed as a child control; Dock Fill
            // makes it track the page size.
            _tPage.Controls.Add(new TabPageTemplate(tabName)
            {
                TopLevel = false,
                Dock = DockStyle.Fill,
            });
            // The template is shown only if its Name equals tabName; otherwise it is left hidden.
            ShowChildForm(tabName, _tPage);
            _tPage.ContextMenuStrip = contextMenuStrip2;
        }

        //  子界面切换显示
        private void ShowChildForm(string key, Panel page)  // key是按钮对应控件的名称
        {
            foreach (Control item in page.Controls) // 遍历然后隐藏，再对key同名的控件调用show方法，显示
            {
                if (item.Name == key)
                {
                    item.Show();
                }
                else
                {
                    // Hiding the non-matching controls leaves at most the controls named after the
                    // key visible, even when a page holds several.
                    item.Visible = false;
                }
            }
        }

        //! 热键
        protected override void WndProc(ref Message m)
        {
            const Int32 WM_HOTKEY = 0x0312;

            //按快捷键 
            switch (m.Msg)
            {
                case WM_HOTKEY:
                    // WParam carries the id that RegisterHotKeys passed from each entry's KeyId,
                    // so these case values must match the ids in the hotkey XML.
                    int hotKeyId = m.WParam.ToInt32();
                    switch (hotKeyId)
                    {
                        case 100://显示窗体
                            ShowWindow();
                            break;

                        case 101://隐藏窗体
                            HideWindow();
                            break;

                        case 102://退出
                            // Only an explicit Cancel keeps the app running; unregistering all
                            // keys first frees the global combinations before exit.
                            if (MessageBox.Show(@"Are you sure to exit 'Sunny Assistant'？", "Exit tip", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != System.Windows.Forms.DialogResult.Cancel)
                            {
                                UnRegisterHotKeys();
                                this.notifyIcon1.Visible = false;
                                Application.Exit();
                            }
                            break;

                        case 103://左侧tab
                            SetSelectTab(false);
                            break;

                        case 104://右侧tab
                            SetSelectTab(true);
                            break;

                        // Ids 105 and 106 both move focus forward.
                        case 105://向下
                        case 106:
                            MySelectNextControl();
                            break;

                        case 107://向上
                            MySelectNextControl(false);
                            break;

                        case 108://运行
                            RunTool();
                            break;

                        default:
                            break;
                    }
                    break;

                default:
                    break;
            }

            //最小化或关闭时隐藏窗体
            if (m.Msg == 0x0112 && (m.WParam == (IntPtr)0xF020 || m.WParam == (IntPtr)0xF060))
            {
                // WM_SYSCOMMAND with SC_MINIMIZE or SC_CLOSE is swallowed here and never reaches
                // base.WndProc, so the window hides to the tray instead of minimizing or closing;
                // every other message, WM_HOTKEY included, continues to the base handler.
                this.Hide();
                return;
            }
            else
                base.WndProc(ref m);
        }

        // Mono 在 SC_CLOSE 之后仍发送 WM_CLOSE：用户关闭时同样隐藏到托盘
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Application.Exit closes forms with a reason other than UserClosing, so only
            // user-initiated closes are cancelled and turned into a hide.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                this.Hide();
            }
            base.OnFormClosing(e);
        }
        

        /// <summary>
        /// 窗体获取到焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Main_Activated(object sender, EventArgs e)
        {
            // Passing false registers only type "2" keys, so in-window shortcuts work only while
            // this window has focus.
            RegisterHotKeys(false);
        }

        /// <summary>
        /// 窗体失去焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Main_Deactivate(object sender, EventArgs e)
        {
            // Drops only type "2" keys; type "1" keys remain registered so they still reach
            // WndProc while the window is hidden.
            UnRegisterHotKeys(false);
        }

        //! 热键

        private void RegisterHotKeys(bool isAll = true)
        {
            List<HotKey> hotkeys;
            // The file is re-read on every call, so edits to the hotkey XML take effect the next
            // time the window is activated or deactivated.
            hotkeys = XMLSerializerHelper.DeserializeListByXPath<HotKey>(Sunny.Lib.Xml.HotKey.XPath, Const.HotKey_ConfigFile_FullPath);
            if (null != hotkeys)
            {
                // Disabled entries are skipped here and in UnRegisterHotKeys alike, so both walk
                // the same set of entries.
                List<HotKey> hotkeyList = hotkeys.Where(h => h.Enabled).ToList();

                hotkeyList.ForEach(h =>
                {
                    // A modifier or key name that doesn't parse silently falls back to Alt or
                    // Keys.A rather than skipping the entry.
                    User32.KeyModifiers primaryKey = Enum.TryParse(h.PrimaryKey, out User32.KeyModifiers parsedPrimaryKey) ? parsedPrimaryKey : User32.KeyModifiers.Alt;
                    System.Windows.Forms.Keys secondKey = Enum.TryParse(h.SecondKey, out System.Windows.Forms.Keys parsedSecondKey) ? parsedSecondKey : System.Windows.Forms.Keys.A;

                    // Key types other than "1" and "2" are ignored.
                    if (h.KeyType == "2")//窗体内按键
                    {
                        User32.RegisterHotKey(this.Handle, h.KeyId, primaryKey, secondKey);
                    }
                    else if (h.KeyType == "1" && isAll)//全局按键
                    {
                        User32.RegisterHotKey(this.Handle, h.KeyId, primaryKey, secondKey);
                    }
                });
            }
        }

        private void UnRegisterHotKeys(bool isAll = true)
        {
            List<HotKey> hotkeys;
            // Re-reads the same file as RegisterHotKeys to learn which ids to release.
            hotkeys = XMLSerializerHelper.DeserializeListByXPath<HotKey>(Sunny.Lib.Xml.HotKey.XPath, Const.HotKey_ConfigFile_FullPath);

            if (null != hotkeys)
            {
                List<HotKey> hotkeyList = hotkeys.Where(h => h.Enabled).ToList();

                hotkeyList.ForEach(h =>
                {
                    if (h.KeyType == "2")//窗体内按键
                    {
                        User32.UnregisterHotKey(this.Handle, h.KeyId);
                    }
                    else if (h.KeyType == "1" && isAll)//全局按键
                    {
                        User32.UnregisterHotKey(this.Handle, h.KeyId);
                    }
                });
            }
        }

        private void notifyIcon1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            ShowWindow();
        }

        private void conMenuShow_Click(object sender, EventArgs e)
        {
            ShowWindow();
        }

        private void conMenuHide_Click(object sender, EventArgs e)
        {
            HideWindow();
        }

        private void conMenuExit_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Are you sure quit？", "Question", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Cancel)
            {
                return;
            }
            else
            {
                // 退出前移除托盘图标（Mono 的 NotifyIcon 不加入 components，不会被释放）
                this.notifyIcon1.Visible = false;
                Application.Exit();
            }
        }

        private void menuRefresh_Click(object sender, EventArgs e)
        {
            // Uses the caption as the key; it matches the page Name because pages are created and
            // renamed with both set to the same value.
            LoadTabPageContent(this.tabContainer.SelectedTab.Text);
        }

        private void menuRefreshAll_Click(object sender, EventArgs e)
        {
            LoadAllPageContent();
        }

        private void menuViewLog_Click(object sender, EventArgs e)
        {
            ViewLog viewLog = new ViewLog();
            viewLog.Show();
        }

        private void menuSettings_Click(object sender, EventArgs e)
        {
            SettingsMain settings = new SettingsMain();
            settings.Show();
        }

        //添加删除选项卡
        private void contextMenuStrip2_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Paste is enabled only when the clipboard holds data stored under ToolInfo's full
            // type name as its format.
            if (Clipboard.ContainsData(typeof(ToolInfo).FullName))
                this.menuPast.Enabled = true;
            else
                this.menuPast.Enabled = false;
        }

        private void menuTabAdd_Click(object sender, EventArgs e)
        {
            // 增加tab选项卡
            UI.TabPage.DialogContext dialogContext = new UI.TabPage.DialogContext()
            {
                OperationType = UI.TabPage.OperationType.Add
            };
            // 给标题赋值原始对象
            dialogContext.OriginalTabName = this.tabContainer.SelectedTab.Text;
            //显示标题输入界面
            UI.TabPage.TabPageEdit TabPageEdit = new UI.TabPage.TabPageEdit(dialogContext);
            // The same dialogContext object is handed to the dialog, and after OK its
            // OriginalTabName is read back as the new page's name and caption.
            if (TabPageEdit.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                //添加1个标题
                TabPage page = new TabPage(dialogContext.OriginalTabName) { Name = dialogContext.OriginalTabName };
                page.Controls.Add(new TabPageTemplate(dialogContext.OriginalTabName)
                {
                    TopLevel = false,
                    Dock = DockStyle.Fill,
                });
                ShowChildForm(dialogContext.OriginalTabName, page);
                // The new page is added after its template is placed; no XML entry is written
                // here, so it is missing from the tabs that Refresh All rebuilds from the root
                // XML.
                this.tabContainer.TabPages.Add(page);

                //  给tabpage绑定右键菜单
                page.ContextMenuStrip = contextMenuStrip2;
            }
        }

        private void menuTabModify_Click(object sender, EventArgs e)
        {
            // Wrapping the name in commas forces a whole-name match against the comma-delimited
            // list: with ",A,B," the tab "A" matches but "AB" does not.
            if (Const.ReadOnlyTabList.Contains("," + this.tabContainer.SelectedTab.Text + ","))
            {
                MessageBox.Show(string.Format("Can't modify Tab \"{0}\"", Const.ReadOnlyTabList.Trim(',')));
                return;
            }

            //修改tab选项卡
            //  创建dialogContext原始对象
            UI.TabPage.DialogContext dialogContext = new UI.TabPage.DialogContext()
            {
                OperationType = UI.TabPage.OperationType.Modify
            };
            //  给dialogContext赋值原始对象
            dialogContext.OriginalTabName = this.tabContainer.SelectedTab.Text;
            //显示选项卡标题输入界面
            UI.TabPage.TabPageEdit TabPageEdit = new UI.TabPage.TabPageEdit(dialogContext);

            //  确认，重新设置选项卡标题
            if (TabPageEdit.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Name must be updated along with Text, or LoadTabPageContent would miss this page
                // by key and append a new tab instead of rebuilding this one.
                this.tabContainer.SelectedTab.Text = dialogContext.OriginalTabName;//给选择的标题赋值
                this.tabContainer.SelectedTab.Name = dialogContext.OriginalTabName;
                LoadTabPageContent(dialogContext.OriginalTabName);
            }
        }

        private void menuTabDelete_Click(object sender, EventArgs e)
        {
            if (Const.ReadOnlyTabList.Contains("," + this.tabContainer.SelectedTab.Text + ","))
            {
                MessageBox.Show(string.Format("Can't delete Tab \"{0}\"", Const.ReadOnlyTabList.Trim(',')));
                return;
            }

            // A TabControl's Controls are its TabPages, so this refuses to delete the last
            // remaining tab.
            if (this.tabContainer.Controls.Count <= 1)
            {
                MessageBox.Show("Must left one tab.");
            }
            else
            {
                //  提示是否确认删除
                if (MessageBox.Show("Are you sure to delete？", "delete tip", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                {
                    // Removes the tab's node from the root config by Name; the per-tab tool file
                    // is deleted only after that succeeds.
                    ResultMessage result = XMLHelper.Delete(Const.Root_ConfigFile_FullPath, string.Format(XMLFileInfo.XPath, this.tabContainer.SelectedTab.Name));
                    if (result.Status == ResultStatus.Success)
                    {
                        //  删除另外对应的文档中的xml
                        string attFullPath = string.Format(Const.Tool_ConfigFile_FullPath_Format, this.tabContainer.SelectedTab.Name);
                        if (File.Exists(attFullPath))
                        {
                            File.Delete(attFullPath);
                        }
                        // Rebuilding from the root XML is what removes the deleted tab from the
                        // UI.
                        LoadAllPageContent();
                    }
                    else
                    {
                        MessageBox.Show(result.ResultDescription);
                    }
                }
            }
        }

        private void menuPast_Click(object sender, EventArgs e)
        {
            if (Clipboard.ContainsData(typeof(ToolInfo).FullName))
            {
                this.menuPast.Enabled = true;

                // Reads the object with the same format string that the Opening handler tested.
                ToolInfo toolInfo = (ToolInfo)Clipboard.GetData(typeof(ToolInfo).FullName);

                // SourceControl is the page that was right-clicked, which may differ from the
                // selected tab.
                TabPage page = contextMenuStrip2.SourceControl as TabPage;
                if (null != page)
                {
                    XMLFileInfo fileInfo = new XMLFileInfo(page.Text);

                    // Controls[0] is the TabPageTemplate placed on every page by
                    // LoadTabPageContent or menuTabAdd.
                    page.Controls[0].Controls.Add(new BaseForm.ShortCuts(toolInfo, fileInfo, true));

                    TabPageTemplate tabpageTemp = page.Controls[0] as TabPageTemplate;

                    if (null != tabpageTemp)
                    {
                        tabpageTemp.AddShortCutsToUI(toolInfo);
                    }
                }
            }
            else
                this.menuPast.Enabled = false;
        }
        #region 热键-通用

        /// <summary>
        /// 显示窗体
        /// </summary>
        private void ShowWindow()
        {
            this.Show();
            // A zero insert-after handle with NOSIZE and NOMOVE raises the window to the top of
            // the Z-order without changing its bounds; Activate then fires Main_Activated, which
            // registers the in-window keys.
            User32.SetWindowPos(this.Handle.ToInt32(), 0, 0, 0, 0, 0, User32.SwFlags.SWP_NOSIZE | User32.SwFlags.SWP_NOMOVE);
            Activate();
        }

        private void HideWindow()
        {
            this.Hide();
        }

        /// <summary>
        /// 选择tab页
        /// </summary>
        /// <param name="isAfterward">是否选择下一个tab；否则为上一个tab</param>
        private void SetSelectTab(bool isAfterward)
        {
            // Example with 3 tabs: going back from index 0 gives -1, then +3 = 2; going forward
            // from index 2 gives 3 % 3 = 0, so selection wraps both ways.
            int oldSel = this.tabContainer.SelectedIndex;
            int newSel = oldSel;

            if (isAfterward)
            {
                newSel = newSel + 1;//下一个
            }
            else
            {
                newSel = newSel - 1;//上一个
                if (newSel < 0)
                {
                    newSel += this.tabContainer.TabCount;
                }
            }

            newSel = newSel % tabContainer.TabCount;
            this.tabContainer.SelectTab(newSel);
        }

        // 默认选择下一个；可选择true或false
        /// <summary>
        /// 同窗体SelectNextControl，隔行选择上下方法
        /// </summary>
        private void MySelectNextControl(bool isAfterward = true)
        {
            TabPageTemplate tabpageTemp = this.tabContainer.SelectedTab.Controls[0] as TabPageTemplate;

            if (null != tabpageTemp)
            {
                // Arguments are forward or back, tab-stop controls only, nested controls included,
                // and wrap at the ends, so focus cycles through the template's shortcuts.
                tabpageTemp.SelectNextControl(tabpageTemp.ActiveControl, isAfterward, true, true, true);
            }
        }

        private void RunTool()
        {
            TabPageTemplate tabpageTemp = this.tabContainer.SelectedTab.Controls[0] as TabPageTemplate;
            if (null != tabpageTemp)
            {
                // Runs only when the focused control is a shortcut; otherwise the hotkey does
                // nothing.
                BaseForm.ShortCuts shortCuts = tabpageTemp.ActiveControl as BaseForm.ShortCuts;
                if (null != shortCuts)
                {
                    shortCuts.Run();
                }
            }
        }
        #endregion
    }
}
