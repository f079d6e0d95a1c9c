/*
 * Shows every .log file in the default file logger's directory in one read-only, unwrapped text
 * box. The constructor builds the controls before loading, so the text box exists when the log
 * text is assigned. Each file is preceded by a banner line with its name.
 */
namespace Sunny.Assistant.Menu.Configuration.ViewLog
{
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Windows.Forms;
    using Sunny.Lib;

    /// <summary>
    /// 查看日志：默认文件日志目录下的日志，最新的文件在前
    /// </summary>
    public class ViewLog : Form
    {
        private TextBox txtLog;

        private System.ComponentModel.IContainer components = null;

        public ViewLog()
        {
            this.InitializeComponent();
            this.LoadLog();
        }

        private void LoadLog()
        {
            string logPath = Logger.DefaultFileLogger.FilePath;
            // A missing directory is treated like an empty one instead of throwing, and both cases
            // show the path being searched.
            FileInfo[] logFiles = Directory.Exists(logPath) ? new DirectoryInfo(logPath).GetFiles("*.log") : new FileInfo[0];
            if (logFiles.Length == 0)
            {
                this.txtLog.Text = string.Format("No log yet in {0}", logPath);
                return;
            }

            StringBuilder sb = new StringBuilder();
            // FileLogger names files by day as yyyyMMdd.log, so descending name order puts a later
            // day's file before an earlier one.
            foreach (FileInfo logFile in logFiles.OrderByDescending(f => f.Name))
            {
                sb.AppendLine(string.Format("==== {0} ====", logFile.Name));
                sb.AppendLine(File.ReadAllText(logFile.FullName));
            }

            this.txtLog.Text = sb.ToString();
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
            this.txtLog = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // txtLog
            // 
            this.txtLog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtLog.Multiline = true;
            this.txtLog.Name = "txtLog";
            this.txtLog.ReadOnly = true;
            this.txtLog.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtLog.TabIndex = 0;
            this.txtLog.WordWrap = false;
            // 
            // ViewLog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(600, 400);
            this.Controls.Add(this.txtLog);
            this.Name = "ViewLog";
            this.Text = "View Log";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
