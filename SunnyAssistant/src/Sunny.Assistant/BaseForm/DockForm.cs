/*
 * Provides a base dockable window for the WeifenLuo docking panel by deriving from DockContent,
 * creating a component container on construction, setting font-based scaling and a default
 * caption, and disposing the container with the form.
 */
namespace Sunny.Assistant.BaseForm
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using WeifenLuo.WinFormsUI.Docking;

    public class DockForm : DockContent
    {
        private System.ComponentModel.IContainer components = null;

        public DockForm()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Text = "DockForm";
        }

        #endregion
    }
}
