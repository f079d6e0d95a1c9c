/*
 * Hot key editor that loads the hot key list from its XML config into a grid bound directly to
 * that list. On Save it writes each item back to the file. Grid edits change the list's own
 * objects, so saving walks the list rather than the grid rows.
 */
namespace Sunny.Assistant.UI.Menu.Configuration.Settings
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using Sunny.Lib;
    using Sunny.Lib.Xml;

    /// <summary>
    /// 热键设置
    /// </summary>
    public class SettingsMain : Form
    {
        private List<HotKey> hotKeys;
        private DataGridView dgvHotKeys;
        private DataGridViewTextBoxColumn colDescription;
        private DataGridViewComboBoxColumn colPrimaryKey;
        private DataGridViewComboBoxColumn colSecondKey;
        private DataGridViewCheckBoxColumn colEnabled;
        private Button btnSave;

        private System.ComponentModel.IContainer components = null;

        public SettingsMain()
        {
            this.InitializeComponent();
            // The combo choices are filled before the data source is set, so bound key values can
            // be matched to an item.
            this.colPrimaryKey.Items.AddRange(Const.PrimaryKeyList);
            this.colSecondKey.Items.AddRange(Const.SecondKeyList);

            this.hotKeys = XMLSerializerHelper.DeserializeListByXPath<HotKey>(HotKey.XPath, Const.HotKey_ConfigFile_FullPath);
            this.dgvHotKeys.DataSource = this.hotKeys;
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // Commits a cell still in edit mode so its value reaches the list before anything is
            // written.
            this.dgvHotKeys.EndEdit();
            foreach (HotKey hotKey in this.hotKeys)
            {
                // Each record is found by its KeyId under HotKey.XPath. The first failure shows
                // its message and stops the loop, so the items before it stay written.
                ResultMessage result = XMLHelper.Update(hotKey, Const.HotKey_ConfigFile_FullPath, string.Format("{0}[KeyId='{1}']", HotKey.XPath, hotKey.KeyId));
                if (result.Status != ResultStatus.Success)
                {
                    MessageBox.Show(result.ResultDescription);
                    return;
                }
            }

            MessageBox.Show("Saved.");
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
            this.dgvHotKeys = new System.Windows.Forms.DataGridView();
            this.colDescription = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colPrimaryKey = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.colSecondKey = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.colEnabled = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.btnSave = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dgvHotKeys)).BeginInit();
            this.SuspendLayout();
            // 
            // dgvHotKeys
            // 
            this.dgvHotKeys.AllowUserToAddRows = false;
            this.dgvHotKeys.AllowUserToDeleteRows = false;
            this.dgvHotKeys.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgvHotKeys.AutoGenerateColumns = false;
            this.dgvHotKeys.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colDescription,
            this.colPrimaryKey,
            this.colSecondKey,
            this.colEnabled});
            this.dgvHotKeys.Location = new System.Drawing.Point(12, 12);
            this.dgvHotKeys.Name = "dgvHotKeys";
            this.dgvHotKeys.Size = new System.Drawing.Size(560, 300);
            this.dgvHotKeys.TabIndex = 0;
            // 
            // colDescription
            // 
            this.colDescription.DataPropertyName = "Description";
            this.colDescription.HeaderText = "Description";
            this.colDescription.Name = "colDescription";
            this.colDescription.ReadOnly = true;
            this.colDescription.Width = 200;
            // 
            // colPrimaryKey
            // 
            this.colPrimaryKey.DataPropertyName = "PrimaryKey";
            this.colPrimaryKey.HeaderText = "PrimaryKey";
            this.colPrimaryKey.Name = "colPrimaryKey";
            // 
            // colSecondKey
            // 
            this.colSecondKey.DataPropertyName = "SecondKey";
            this.colSecondKey.HeaderText = "SecondKey";
            this.colSecondKey.Name = "colSecondKey";
            // 
            // colEnabled
            // 
            this.colEnabled.DataPropertyName = "Enabled";
            this.colEnabled.HeaderText = "Enabled";
            this.colEnabled.Name = "colEnabled";
            this.colEnabled.Width = 60;
            // 
            // btnSave
            // 
            this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSave.Location = new System.Drawing.Point(497, 322);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 1;
            this.btnSave.Text = "Save";
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // SettingsMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(584, 357);
            this.Controls.Add(this.dgvHotKeys);
            this.Controls.Add(this.btnSave);
            this.Name = "SettingsMain";
            this.Text = "Settings";
            ((System.ComponentModel.ISupportInitialize)(this.dgvHotKeys)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
