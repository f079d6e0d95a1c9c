/*
 * Dialog that adds a tab or renames one, keeping the tab's tool file and its entry in the root
 * config file in step. OK trims the name, rejects an empty one, and rejects a name already in the
 * root file or on disk. It then moves or copies the tool file before updating the root file, and
 * undoes that file step if the update fails. On success the new name is written back into the
 * shared DialogContext, which the caller reads after OK.
 */
namespace Sunny.Assistant.UI.TabPage
{
    using System;
    using System.IO;
    using System.Windows.Forms;
    using Sunny.Lib;
    using Sunny.Lib.Xml;

    /// <summary>
    /// 添加或修改tab名称
    /// </summary>
    public class TabPageEdit : Form
    {
        private DialogContext dialogContext;
        private Label lbTabName;
        private TextBox txtTabName;
        private Button btnOK;
        private Button btnCancel;

        private System.ComponentModel.IContainer components = null;

        public TabPageEdit(DialogContext dialogContext)
        {
            this.InitializeComponent();
            this.dialogContext = dialogContext;
            if (dialogContext.OperationType == OperationType.Modify)
            {
                this.Text = "Modify Tab";
                this.txtTabName.Text = dialogContext.OriginalTabName;
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            string tabName = this.txtTabName.Text.Trim();
            if (string.IsNullOrEmpty(tabName))
            {
                MessageBox.Show("Tab name" + CommonErrorConstants.NullOrEmpty);
                return;
            }

            bool isModify = dialogContext.OperationType == OperationType.Modify;
            // Keeping the same name closes with OK and touches no file; the duplicate check below
            // would otherwise reject the tab's own name.
            if (isModify && tabName == dialogContext.OriginalTabName)
            {
                this.DialogResult = DialogResult.OK;
                return;
            }

            string tabFullPath = string.Format(Const.Tool_ConfigFile_FullPath_Format, tabName);
            // Both the root file entry and the file on disk are checked, so a leftover tool file
            // with no root entry also blocks the name.
            if (XMLHelperUtility.IsExistKeyValue("FileName", tabName, Const.Root_ConfigFile_FullPath) || File.Exists(tabFullPath))
            {
                MessageBox.Show(string.Format("Tab \"{0}\" already exists.", tabName));
                return;
            }

            ResultMessage result;
            if (isModify)
            {
                // The file is moved first, then the root entry found by the old name is rewritten
                // with the new name.
                File.Move(string.Format(Const.Tool_ConfigFile_FullPath_Format, dialogContext.OriginalTabName), tabFullPath);
                result = XMLHelper.Update(new XMLFileInfo(tabName), Const.Root_ConfigFile_FullPath, string.Format(XMLFileInfo.XPath, dialogContext.OriginalTabName));
            }
            else
            {
                // A new tab starts as a copy of the template tool file, and its entry is appended
                // under the root node.
                File.Copy(Const.TabTemplete_ConfigFile_FullPath, tabFullPath);
                result = XMLHelper.Add(new XMLFileInfo(tabName), Const.Root_ConfigFile_FullPath, XMLFileInfo.XPath1);
            }

            // Reverses the file step so the disk matches the root file, which was left unchanged.
            if (result.Status != ResultStatus.Success)
            {
                if (isModify)
                {
                    File.Move(tabFullPath, string.Format(Const.Tool_ConfigFile_FullPath_Format, dialogContext.OriginalTabName));
                }
                else
                {
                    File.Delete(tabFullPath);
                }
                MessageBox.Show(result.ResultDescription);
                return;
            }

            dialogContext.OriginalTabName = tabName;
            this.DialogResult = DialogResult.OK;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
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
            this.lbTabName = new System.Windows.Forms.Label();
            this.txtTabName = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lbTabName
            // 
            this.lbTabName.AutoSize = true;
            this.lbTabName.Location = new System.Drawing.Point(12, 15);
            this.lbTabName.Name = "lbTabName";
            this.lbTabName.Size = new System.Drawing.Size(60, 13);
            this.lbTabName.TabIndex = 0;
            this.lbTabName.Text = "Tab name:";
            // 
            // txtTabName
            // 
            this.txtTabName.Location = new System.Drawing.Point(78, 12);
            this.txtTabName.Name = "txtTabName";
            this.txtTabName.Size = new System.Drawing.Size(180, 20);
            this.txtTabName.TabIndex = 1;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(102, 44);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(183, 44);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // TabPageEdit
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(270, 79);
            this.Controls.Add(this.lbTabName);
            this.Controls.Add(this.txtTabName);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TabPageEdit";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Add Tab";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
