using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WindowsStartupUtility
{
    partial class FormSettings : Form
    {

        private IContainer components;

        private Label labelVersion;
        private CheckBox chkStart;
        private Label label1;
        private CheckedListBox taskList;
        private Button bSave;
        private Button bClose;
        private LinkLabel lblDalvaRio;

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.labelVersion = new System.Windows.Forms.Label();
            this.chkStart = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.taskList = new System.Windows.Forms.CheckedListBox();
            this.bSave = new System.Windows.Forms.Button();
            this.bClose = new System.Windows.Forms.Button();
            this.lblDalvaRio = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // labelVersion
            // 
            this.labelVersion.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelVersion.BackColor = System.Drawing.Color.Transparent;
            this.labelVersion.ForeColor = System.Drawing.Color.White;
            this.labelVersion.Location = new System.Drawing.Point(27, 5);
            this.labelVersion.Name = "labelVersion";
            this.labelVersion.Size = new System.Drawing.Size(261, 16);
            this.labelVersion.TabIndex = 1;
            this.labelVersion.Text = "label1";
            this.labelVersion.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.labelVersion.Click += new System.EventHandler(this.labelVersion_Click);
            // 
            // chkStart
            // 
            this.chkStart.AutoSize = true;
            this.chkStart.Location = new System.Drawing.Point(12, 81);
            this.chkStart.Name = "chkStart";
            this.chkStart.Size = new System.Drawing.Size(120, 17);
            this.chkStart.TabIndex = 2;
            this.chkStart.Text = "Start With Windows";
            this.chkStart.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(28, 105);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(76, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "Startup Tasks:";
            // 
            // taskList
            // 
            this.taskList.FormattingEnabled = true;
            this.taskList.Location = new System.Drawing.Point(42, 121);
            this.taskList.Name = "taskList";
            this.taskList.Size = new System.Drawing.Size(237, 49);
            this.taskList.TabIndex = 5;
            // 
            // bSave
            // 
            this.bSave.ForeColor = System.Drawing.SystemColors.ControlText;
            this.bSave.Location = new System.Drawing.Point(123, 176);
            this.bSave.Name = "bSave";
            this.bSave.Size = new System.Drawing.Size(75, 23);
            this.bSave.TabIndex = 6;
            this.bSave.Text = "Save";
            this.bSave.UseVisualStyleBackColor = true;
            this.bSave.Click += new System.EventHandler(this.bSave_Click);
            // 
            // bClose
            // 
            this.bClose.ForeColor = System.Drawing.SystemColors.ControlText;
            this.bClose.Location = new System.Drawing.Point(204, 176);
            this.bClose.Name = "bClose";
            this.bClose.Size = new System.Drawing.Size(75, 23);
            this.bClose.TabIndex = 6;
            this.bClose.Text = "Close";
            this.bClose.UseVisualStyleBackColor = true;
            this.bClose.Click += new System.EventHandler(this.bClose_Click);
            // 
            // lblDalvaRio
            // 
            this.lblDalvaRio.ActiveLinkColor = System.Drawing.Color.Gainsboro;
            this.lblDalvaRio.AutoSize = true;
            this.lblDalvaRio.BackColor = System.Drawing.Color.Transparent;
            this.lblDalvaRio.DisabledLinkColor = System.Drawing.Color.Gainsboro;
            this.lblDalvaRio.LinkColor = System.Drawing.Color.White;
            this.lblDalvaRio.Location = new System.Drawing.Point(6, 6);
            this.lblDalvaRio.Name = "lblDalvaRio";
            this.lblDalvaRio.Size = new System.Drawing.Size(147, 13);
            this.lblDalvaRio.TabIndex = 7;
            this.lblDalvaRio.TabStop = true;
            this.lblDalvaRio.Text = "http://www.product-site.example/";
            this.lblDalvaRio.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.labelVersion_Click);
            // 
            // FormSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(82)))), ((int)(((byte)(138)))), ((int)(((byte)(170)))));
            this.BackgroundImage = global::WindowsStartupUtility.Properties.Resources.back;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ClientSize = new System.Drawing.Size(291, 210);
            this.Controls.Add(this.lblDalvaRio);
            this.Controls.Add(this.bClose);
            this.Controls.Add(this.bSave);
            this.Controls.Add(this.taskList);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.chkStart);
            this.Controls.Add(this.labelVersion);
            this.DoubleBuffered = true;
            this.ForeColor = System.Drawing.Color.White;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FormSettings";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "FormSettings";
            this.Load += new System.EventHandler(this.FormSettings_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
