namespace Sunny.Assistant
{
    partial class Main
    {
        private System.Windows.Forms.NotifyIcon notifyIcon1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem conMenuShow;
        private System.Windows.Forms.ToolStripMenuItem conMenuHide;
        private System.Windows.Forms.ToolStripMenuItem conMenuExit;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem viewToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem configurationToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem menuConfigurationXmlFileManager;
        private System.Windows.Forms.ToolStripMenuItem menuViewLog;
        private System.Windows.Forms.TabControl tabContainer;
        private System.Windows.Forms.ToolStripMenuItem menuRefresh;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip2;
        private System.Windows.Forms.ToolStripMenuItem menuTabAdd;
        private System.Windows.Forms.ToolStripMenuItem menuTabModify;
        private System.Windows.Forms.ToolStripMenuItem menuTabDelete;
        private System.Windows.Forms.ToolStripMenuItem menuPast;
        private System.Windows.Forms.ToolStripMenuItem menuRefreshAll;
        private System.Windows.Forms.ToolStripMenuItem menuSettings;

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Main));
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.conMenuShow = new System.Windows.Forms.ToolStripMenuItem();
            this.conMenuHide = new System.Windows.Forms.ToolStripMenuItem();
            this.conMenuExit = new System.Windows.Forms.ToolStripMenuItem();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuRefresh = new System.Windows.Forms.ToolStripMenuItem();
            this.menuRefreshAll = new System.Windows.Forms.ToolStripMenuItem();
            this.configurationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuConfigurationXmlFileManager = new System.Windows.Forms.ToolStripMenuItem();
            this.menuViewLog = new System.Windows.Forms.ToolStripMenuItem();
            this.menuSettings = new System.Windows.Forms.ToolStripMenuItem();
            this.tabContainer = new System.Windows.Forms.TabControl();
            this.contextMenuStrip2 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuTabAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.menuTabModify = new System.Windows.Forms.ToolStripMenuItem();
            this.menuTabDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPast = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip1.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.contextMenuStrip2.SuspendLayout();
            this.SuspendLayout();
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.BalloonTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            this.notifyIcon1.ContextMenuStrip = this.contextMenuStrip1;
            this.notifyIcon1.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon1.Icon")));
            this.notifyIcon1.Text = "大力水手工具 V1.0";
            this.notifyIcon1.Visible = true;
            this.notifyIcon1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon1_MouseDoubleClick);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.conMenuShow,
            this.conMenuHide,
            this.conMenuExit});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(173, 70);
            // 
            // conMenuShow
            // 
            this.conMenuShow.Name = "conMenuShow";
            this.conMenuShow.ShortcutKeyDisplayString = "Alt+A";
            this.conMenuShow.Size = new System.Drawing.Size(172, 22);
            this.conMenuShow.Text = "显示主面板";
            this.conMenuShow.Click += new System.EventHandler(this.conMenuShow_Click);
            // 
            // conMenuHide
            // 
            this.conMenuHide.Name = "conMenuHide";
            this.conMenuHide.ShortcutKeyDisplayString = "Alt+S";
            this.conMenuHide.Size = new System.Drawing.Size(172, 22);
            this.conMenuHide.Text = "隐藏";
            this.conMenuHide.Click += new System.EventHandler(this.conMenuHide_Click);
            // 
            // conMenuExit
            // 
            this.conMenuExit.Name = "conMenuExit";
            this.conMenuExit.ShortcutKeyDisplayString = "Alt+D";
            this.conMenuExit.Size = new System.Drawing.Size(172, 22);
            this.conMenuExit.Text = "退出";
            this.conMenuExit.Click += new System.EventHandler(this.conMenuExit_Click);
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.viewToolStripMenuItem,
            this.configurationToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(296, 24);
            this.menuStrip1.TabIndex = 2;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.fileToolStripMenuItem.Text = "File";
            // 
            // viewToolStripMenuItem
            // 
            this.viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuRefresh,
            this.menuRefreshAll});
            this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            this.viewToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
            this.viewToolStripMenuItem.Text = "View";
            // 
            // menuRefresh
            // 
            this.menuRefresh.Name = "menuRefresh";
            this.menuRefresh.Size = new System.Drawing.Size(130, 22);
            this.menuRefresh.Text = "Refresh";
            this.menuRefresh.Click += new System.EventHandler(this.menuRefresh_Click);
            // 
            // menuRefreshAll
            // 
            this.menuRefreshAll.Name = "menuRefreshAll";
            this.menuRefreshAll.Size = new System.Drawing.Size(130, 22);
            this.menuRefreshAll.Text = "Refresh All";
            this.menuRefreshAll.Click += new System.EventHandler(this.menuRefreshAll_Click);
            // 
            // configurationToolStripMenuItem
            // 
            this.configurationToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuConfigurationXmlFileManager,
            this.menuViewLog,
            this.menuSettings});
            this.configurationToolStripMenuItem.Name = "configurationToolStripMenuItem";
            this.configurationToolStripMenuItem.Size = new System.Drawing.Size(93, 20);
            this.configurationToolStripMenuItem.Text = "Configuration";
            // 
            // menuConfigurationXmlFileManager
            // 
            this.menuConfigurationXmlFileManager.Name = "menuConfigurationXmlFileManager";
            this.menuConfigurationXmlFileManager.Size = new System.Drawing.Size(166, 22);
            this.menuConfigurationXmlFileManager.Text = "Xml File Manager";
            // 
            // menuViewLog
            // 
            this.menuViewLog.Name = "menuViewLog";
            this.menuViewLog.Size = new System.Drawing.Size(166, 22);
            this.menuViewLog.Text = "View Log";
            this.menuViewLog.Click += new System.EventHandler(this.menuViewLog_Click);
            // 
            // menuSettings
            // 
            this.menuSettings.Name = "menuSettings";
            this.menuSettings.Size = new System.Drawing.Size(166, 22);
            this.menuSettings.Text = "Settings";
            this.menuSettings.Click += new System.EventHandler(this.menuSettings_Click);
            // 
            // tabContainer
            // 
            this.tabContainer.Alignment = System.Windows.Forms.TabAlignment.Left;
            this.tabContainer.AllowDrop = true;
            this.tabContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabContainer.Font = new System.Drawing.Font("Microsoft YaHei", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.tabContainer.Location = new System.Drawing.Point(1, 27);
            this.tabContainer.Multiline = true;
            this.tabContainer.Name = "tabContainer";
            this.tabContainer.SelectedIndex = 0;
            this.tabContainer.Size = new System.Drawing.Size(296, 551);
            this.tabContainer.TabIndex = 1;
            // 
            // contextMenuStrip2
            // 
            this.contextMenuStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuTabAdd,
            this.menuTabModify,
            this.menuTabDelete,
            this.menuPast});
            this.contextMenuStrip2.Name = "contextMenuStrip1";
            this.contextMenuStrip2.Size = new System.Drawing.Size(113, 92);
            this.contextMenuStrip2.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip2_Opening);
            // 
            // menuTabAdd
            // 
            this.menuTabAdd.Name = "menuTabAdd";
            this.menuTabAdd.Size = new System.Drawing.Size(112, 22);
            this.menuTabAdd.Text = "Add";
            this.menuTabAdd.Click += new System.EventHandler(this.menuTabAdd_Click);
            // 
            // menuTabModify
            // 
            this.menuTabModify.Name = "menuTabModify";
            this.menuTabModify.Size = new System.Drawing.Size(112, 22);
            this.menuTabModify.Text = "Modify";
            this.menuTabModify.Click += new System.EventHandler(this.menuTabModify_Click);
            // 
            // menuTabDelete
            // 
            this.menuTabDelete.Name = "menuTabDelete";
            this.menuTabDelete.Size = new System.Drawing.Size(112, 22);
            this.menuTabDelete.Text = "Delete";
            this.menuTabDelete.Click += new System.EventHandler(this.menuTabDelete_Click);
            // 
            // menuPast
            // 
            this.menuPast.Name = "menuPast";
            this.menuPast.Size = new System.Drawing.Size(112, 22);
            this.menuPast.Text = "Past";
            this.menuPast.Click += new System.EventHandler(this.menuPast_Click);
            // 
            // Main
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(296, 577);
            this.Controls.Add(this.menuStrip1);
            this.Controls.Add(this.tabContainer);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(280, 615);
            this.Name = "Main";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "SunnyAssistant";
            this.Activated += new System.EventHandler(this.Main_Activated);
            this.Deactivate += new System.EventHandler(this.Main_Deactivate);
            this.contextMenuStrip1.ResumeLayout(false);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.contextMenuStrip2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
