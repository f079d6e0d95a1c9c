/*
 * Shows one configured tool as a fixed-size tile, with its shell icon above its display name, and
 * lets the user launch, delete, copy, edit or stop that tool. The constructor runs
 * InitializeComponent first, can write the tool into its XML config file, then loads the icon and
 * hooks the same mouse handlers to the tile and both child controls, so a click on any part acts
 * the same. A mouse press makes the tile the active control of its tab page, and the Enter and
 * Leave events this raises switch the Selected flag and the highlight. Config paths come from
 * Const's format filled with the XMLFileInfo file name.
 */
namespace Sunny.Assistant.BaseForm
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using System.Drawing;
    using Sunny.Lib;
    using Sunny.Lib.DllHelper;
    using System.IO;
    using Sunny.Lib.Xml;

    public class ShortCuts : UserControl
    {
        /// <summary>
        /// Filled on first read of TraceTag with the runtime type's full name, so a subclass
        /// reports its own name.
        /// </summary>
        private string traceTag;
        XMLFileInfo XmlFileInfo;
        ToolInfo Tool;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem menuOpenFile;
        private ToolStripMenuItem menuDelete;
        private ToolStripMenuItem menuCopy;
        private SplitContainer splitContainer1;
        private PictureBox pbIcon;
        private Label lbDisplay;
        private ToolStripMenuItem menuEditContent;
        private ToolStripMenuItem menuEndProcess;
        /// <summary>
        /// Set only through BackGround_Selected and BackGround_UnSelected; while true,
        /// ShortCuts_MouseLeave keeps the border.
        /// </summary>
        private bool selected;

        /// <summary>
        /// The fixed tile size: InitShortCuts applies it and ShortCuts_Resize restores it after any
        /// resize, so the designer's 82 by 82 never stays.
        /// </summary>
        int scWidth = 72;
        int scHeight = 72;

        private System.ComponentModel.IContainer components = null;

        public string TraceTag
        {
            get
            {
                if (string.IsNullOrEmpty(this.traceTag))
                {
                    this.traceTag = this.GetType().FullName;
                }

                return this.traceTag;
            }
        }
        public bool Selected
        {
            get => selected;
            set => selected = value;
        }

        /// <summary>
        /// With isAdd true the tool is saved before the tile is drawn; a failed save is only logged
        /// and the tile is still built.
        /// </summary>
        public ShortCuts(ToolInfo tool, XMLFileInfo xmlfileinfo, bool isAdd = false)
        {
            this.InitializeComponent();
            this.Tool = tool;
            this.XmlFileInfo = xmlfileinfo;
            if(isAdd)
            {
                Add();
            }
            this.InitShortCuts();
        }

        private void InitShortCuts()
        {
            this.Width = scWidth;
            this.Height = scHeight;
            // The path is passed unexpanded; SetIcon expands environment variables itself.
            this.SetIcon(Path.Combine(Tool.ToolPath, Tool.ToolName), true);
            this.lbDisplay.Text = this.Tool.ToolDisplayName;

            pbIcon.DoubleClick += ShortCuts_DoubleClick;
            lbDisplay.DoubleClick += ShortCuts_DoubleClick;
            this.DoubleClick += ShortCuts_DoubleClick;

            pbIcon.MouseEnter += ShortCuts_MouseEnter;
            lbDisplay.MouseEnter += ShortCuts_MouseEnter;
            this.MouseEnter += ShortCuts_MouseEnter;

            pbIcon.MouseLeave += ShortCuts_MouseLeave;
            lbDisplay.MouseLeave += ShortCuts_MouseLeave;
            this.MouseLeave += ShortCuts_MouseLeave;

            pbIcon.MouseDown += ShortCuts_MouseDown;
            lbDisplay.MouseDown += ShortCuts_MouseDown;
            this.MouseDown += ShortCuts_MouseDown;

            // Enter is also hooked in InitializeComponent, so this handler can run twice per focus
            // change; the Selected check in BackGround_Selected makes the second call do nothing.
            this.Enter += ShortCuts_Enter;
            this.Leave += ShortCuts_Leave;

            // A match anywhere in the name counts: "build.bat" shows the Edit content item, while
            // "tool.exe" hides it.
            if(Tool.ToolName.Contains(".bat"))
            {
                menuEditContent.Visible = true;
            }
            else
            {
                menuEditContent.Visible = false;
            }
        }

        private void ShortCuts_Leave(object sender, EventArgs e)
        {
            BackGround_UnSelected();
        }

        private void ShortCuts_Enter(object sender, EventArgs e)
        {
            BackGround_Selected();
        }
        private void ShortCuts_MouseLeave(object sender, EventArgs e)
        {
            // Mono reports a leave when the border changes under the pointer: keep the border while the pointer is still over the shortcut
            if (!Selected && !this.ClientRectangle.Contains(this.PointToClient(Cursor.Position)))
            {
                this.BorderStyle = System.Windows.Forms.BorderStyle.None;
            }
        }
        private void ShortCuts_MouseEnter(object sender, EventArgs e)
        {
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        }

        private void ShortCuts_MouseDown(object sender, EventArgs e)
        {
            // Only acts when the grandparent is a TabPageTemplate; setting ActiveControl moves
            // focus here, which raises Enter and so selects the tile.
            TabPageTemplate tab = this.Parent.Parent as TabPageTemplate;
            if (tab != null)
            {
                tab.ActiveControl = this;
            }
        }
        private void ShortCuts_DoubleClick(object sender, EventArgs e)
        {
            Run();
        }


        private void menuOpenFile_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            // Opens the dialog at the tool's folder with its variables expanded; the chosen file
            // is not used.
            openFileDialog.InitialDirectory = EnvironmentHelper.ExpandEnvironmentVariables(Tool.ToolPath);
            openFileDialog.ShowDialog();
        }

        private void menuDelete_Click(object sender, EventArgs e)
        {
            Delete();
        }

        private void ShortCuts_Resize(object sender, EventArgs e)
        {
            // Setting the size inside Resize raises Resize again, but the values are already 72,
            // so it stops there.
            this.Width = scWidth;
            this.Height = scHeight;
        }

        bool AddPreCheck()
        {
            bool result = true;
            return result;
        }

        public void Add()
        {
            if (!AddPreCheck())
            {
                return;
            }
            // Writes the tool under ToolInfo.XPath1 in the file named by formatting the config
            // path format with this tab's file name; failures go to the file log, not to the user.
            ResultMessage ret = XMLHelper.Add<ToolInfo>(this.Tool, String.Format(Const.Tool_ConfigFile_FullPath_Format, XmlFileInfo.FileName), ToolInfo.XPath1);
            if (ret.Status != ResultStatus.Success)
            {
                Logger.DefaultFileLogger.LogError(new Exception(ret.ResultDescription));
            }
        }

        private void Delete()
        {
            // The node to remove is found by formatting ToolInfo.XPath with the tool's Id. On
            // failure the tile stays and the message is shown; on success it is detached from its
            // parent before disposal, and after that it must not be used.
            var ret = XMLHelper.Delete(String.Format(Const.Tool_ConfigFile_FullPath_Format, XmlFileInfo.FileName), String.Format(ToolInfo.XPath, Tool.Id));
            if (ret.Status != ResultStatus.Success)
            {
                MessageBox.Show(ret.ResultDescription);
                return;
            }
            this.Parent.Controls.Remove(this);
            this.Dispose();
        }
        public void Run()
        {
            // The tool's path, with variables expanded, is the working directory, and ToolName is
            // the file started; a null Process means the start failed.
            var starupDir = EnvironmentHelper.ExpandEnvironmentVariables(Tool.ToolPath);
            Process ret = ProcessHelper.StartProcess(this.Tool.ToolName, starupDir);
            if (ret == null)
            {
                MessageBox.Show("Start the tool error, please refer to the log.");
            }
        }

        private void menuEditContent_Click(object sender, EventArgs e)
        {
            var file = Path.Combine(EnvironmentHelper.ExpandEnvironmentVariables(Tool.ToolPath), Tool.ToolName);
            // The quotes keep a path with spaces as a single argument to Notepad.
            var quotedText = $"\"{file}\"";
            Process ret = ProcessHelper.StartProcess("notepad.exe", @"C:\Windows\System32\", quotedText);
            if (ret == null)
            {
                MessageBox.Show("Start the tool error, please refer to the log.");
            }

        }
        private void SetIcon(string fileName, bool isLargeIcon)
        {
            SHFILEINFO sfi = new SHFILEINFO();
            IntPtr handle;
            if (isLargeIcon)
                handle = Shell32.SHGetFileInfo(EnvironmentHelper.ExpandEnvironmentVariables(fileName)
                , 0, ref sfi, (uint)Marshal.SizeOf(sfi)
                , FileAttributes.SHGFI_ICON | FileAttributes.SHGFI_LARGEICON);
            else
                handle = Shell32.SHGetFileInfo(EnvironmentHelper.ExpandEnvironmentVariables(fileName)
                , 0, ref sfi, (uint)Marshal.SizeOf(sfi)
                , FileAttributes.SHGFI_ICON | FileAttributes.SHGFI_SMALLICON);

            // A zero handle returns early and leaves the designer's default image in place.
            if (sfi.hIcon == IntPtr.Zero)// the file is not there: no icon
            {
                return;
            }
            // Icon.FromHandle does not take ownership of the handle, so the icon is cloned, the
            // wrapper is disposed and DestroyIcon frees the shell's handle before the copy is
            // drawn.
            Icon handleIcon = Icon.FromHandle(sfi.hIcon);
            Icon icon = handleIcon.Clone() as Icon;
            handleIcon.Dispose();

            Shell32.DestroyIcon(sfi.hIcon);
            this.pbIcon.Image = Icon2Bitmap(icon, icon.Width, icon.Height);
            icon.Dispose();
            try
            {
                System.IO.FileInfo fi = new System.IO.FileInfo(fileName);
                Marshal.PtrToStructure(handle, fi);
            }
            catch { }
        }

        /// <summary>
        /// Draws the icon at the top-left of a new bitmap of the given size; the caller owns the
        /// returned bitmap, and here it is handed to pbIcon.
        /// </summary>
        private Bitmap Icon2Bitmap(Icon icon, int width, int height)
        {

            var bitmap = new Bitmap(width, height);
            var gh = Graphics.FromImage(bitmap);
            gh.DrawIcon(icon, 0, 0);
            gh.Dispose();
            return bitmap;
        }

        private void menuCopy_Click(object sender, EventArgs e)
        {
            // The data is stored under a format named by ToolInfo's full type name, so reading it
            // back needs that same name.
            Clipboard.SetData(typeof(ToolInfo).FullName, this.Tool);
        }

        public void BackGround_Selected()
        {
            // The guard makes repeated calls cheap no-ops and keeps the colour and border in step
            // with the flag.
            if(!Selected)
            {
                Selected = true;
                this.BackColor = ColorTranslator.FromHtml("#bde8ff"); ;
                this.BorderStyle = BorderStyle.FixedSingle;
            }
        }

        public void BackGround_UnSelected()
        {
            if (Selected)
            {
                Selected = false;
                this.BackColor = Color.Transparent;
                this.BorderStyle = BorderStyle.None;
            }
        }

        private void menuEndProcess_Click(object sender, EventArgs e)
        {
            // Stops processes by the tool's file name, so every running process that matches is
            // affected, not only one started from this tile.
            ProcessHelper.KillProcessByName(Tool.ToolName);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The designer image and the 82 by 82 size are placeholders until SetIcon and
        /// InitShortCuts replace them.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuOpenFile = new System.Windows.Forms.ToolStripMenuItem();
            this.menuDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.menuCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.menuEditContent = new System.Windows.Forms.ToolStripMenuItem();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.pbIcon = new System.Windows.Forms.PictureBox();
            this.lbDisplay = new System.Windows.Forms.Label();
            this.menuEndProcess = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuOpenFile,
            this.menuDelete,
            this.menuCopy,
            this.menuEditContent,
            this.menuEndProcess});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(189, 136);
            // 
            // menuOpenFile
            // 
            this.menuOpenFile.Name = "menuOpenFile";
            this.menuOpenFile.Size = new System.Drawing.Size(188, 22);
            this.menuOpenFile.Text = "Open the file location";
            this.menuOpenFile.Click += new System.EventHandler(this.menuOpenFile_Click);
            // 
            // menuDelete
            // 
            this.menuDelete.Name = "menuDelete";
            this.menuDelete.Size = new System.Drawing.Size(188, 22);
            this.menuDelete.Text = "Delete";
            this.menuDelete.Click += new System.EventHandler(this.menuDelete_Click);
            // 
            // menuCopy
            // 
            this.menuCopy.Name = "menuCopy";
            this.menuCopy.Size = new System.Drawing.Size(188, 22);
            this.menuCopy.Text = "Copy";
            this.menuCopy.Click += new System.EventHandler(this.menuCopy_Click);
            // 
            // menuEditContent
            // 
            this.menuEditContent.Name = "menuEditContent";
            this.menuEditContent.Size = new System.Drawing.Size(188, 22);
            this.menuEditContent.Text = "Edit content";
            this.menuEditContent.Click += new System.EventHandler(this.menuEditContent_Click);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.IsSplitterFixed = true;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.pbIcon);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.lbDisplay);
            this.splitContainer1.Size = new System.Drawing.Size(82, 82);
            this.splitContainer1.SplitterDistance = 35;
            this.splitContainer1.SplitterWidth = 1;
            this.splitContainer1.TabIndex = 1;
            // 
            // pbIcon
            // 
            this.pbIcon.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pbIcon.Image = global::Sunny.Assistant.Properties.Resources.rjyfzx;
            this.pbIcon.Location = new System.Drawing.Point(0, 0);
            this.pbIcon.Margin = new System.Windows.Forms.Padding(0);
            this.pbIcon.Name = "pbIcon";
            this.pbIcon.Size = new System.Drawing.Size(82, 35);
            this.pbIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pbIcon.TabIndex = 4;
            this.pbIcon.TabStop = false;
            // 
            // lbDisplay
            // 
            this.lbDisplay.AutoEllipsis = true;
            this.lbDisplay.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbDisplay.ForeColor = System.Drawing.Color.Black;
            this.lbDisplay.Location = new System.Drawing.Point(0, 0);
            this.lbDisplay.Name = "lbDisplay";
            this.lbDisplay.Size = new System.Drawing.Size(82, 46);
            this.lbDisplay.TabIndex = 4;
            this.lbDisplay.Text = "ceshiyixiademo";
            this.lbDisplay.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // menuEndProcess
            // 
            this.menuEndProcess.Name = "menuEndProcess";
            this.menuEndProcess.Size = new System.Drawing.Size(188, 22);
            this.menuEndProcess.Text = "End Process";
            this.menuEndProcess.Click += new System.EventHandler(this.menuEndProcess_Click);
            // 
            // ShortCuts
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.ContextMenuStrip = this.contextMenuStrip1;
            this.Controls.Add(this.splitContainer1);
            this.Name = "ShortCuts";
            this.Size = new System.Drawing.Size(82, 82);
            this.Enter += new System.EventHandler(this.ShortCuts_Enter);
            this.Resize += new System.EventHandler(this.ShortCuts_Resize);
            this.contextMenuStrip1.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbIcon)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
