/*
 * Borderless form that shows one tab's tools as shortcut controls in a scrolling flow panel. The
 * constructor reads the tool file whose path is built from the tab name, and adds one shortcut per
 * tool entry found under ToolInfo.XPath2.
 */
namespace Sunny.Assistant
{
    using System.Windows.Forms;
    using Sunny.Lib;
    using Sunny.Lib.Xml;

    /// <summary>
    /// 一个tab页的内容：该tab工具文件中每个工具一个快捷方式
    /// </summary>
    public class TabPageTemplate : Form
    {
        private FlowLayoutPanel flowLayoutPanel1;

        private System.ComponentModel.IContainer components = null;

        public TabPageTemplate(string tabName)
        {
            this.InitializeComponent();
            // Name must be set before the tools load, because each shortcut is given an
            // XMLFileInfo built from it.
            this.Name = tabName;

            string toolFullPath = string.Format(Const.Tool_ConfigFile_FullPath_Format, tabName);
            XMLSerializerHelper.DeserializeListByXPath<ToolInfo>(ToolInfo.XPath2, toolFullPath).ForEach(tool => this.AddShortCutsToUI(tool));
        }

        /// <summary>
        /// 在界面上添加一个快捷方式
        /// </summary>
        /// <param name="tool"></param>
        public void AddShortCutsToUI(ToolInfo tool)
        {
            this.flowLayoutPanel1.Controls.Add(new BaseForm.ShortCuts(tool, new XMLFileInfo(this.Name)));
        }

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
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.SuspendLayout();
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoScroll = true;
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(284, 261);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // TabPageTemplate
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 261);
            this.Controls.Add(this.flowLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "TabPageTemplate";
            this.Text = "TabPageTemplate";
            this.ResumeLayout(false);
        }
    }
}
