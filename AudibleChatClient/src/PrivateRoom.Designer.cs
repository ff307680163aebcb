namespace AudibleChatClient
{
    partial class PrivateRoom
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PrivateRoom));
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.tsFile = new System.Windows.Forms.ToolStripDropDownButton();
            this.manageUsersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.settingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.txtRoomText = new System.Windows.Forms.RichTextBox();
            this.btnSend = new System.Windows.Forms.Button();
            this.txtUserSend = new System.Windows.Forms.RichTextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.lstUsers = new System.Windows.Forms.ListBox();
            this.lstRooms = new System.Windows.Forms.ListBox();
            this.addMembersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeMembersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.picToken = new System.Windows.Forms.PictureBox();
            this.lblToken = new System.Windows.Forms.Label();
            this.toolStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picToken)).BeginInit();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsFile});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(566, 25);
            this.toolStrip1.TabIndex = 16;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // tsFile
            // 
            this.tsFile.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.manageUsersToolStripMenuItem,
            this.settingsToolStripMenuItem});
            this.tsFile.Image = ((System.Drawing.Image)(resources.GetObject("tsFile.Image")));
            this.tsFile.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsFile.Name = "tsFile";
            this.tsFile.Size = new System.Drawing.Size(38, 22);
            this.tsFile.Text = "File";
            this.tsFile.Click += new System.EventHandler(this.tsFile_Click);
            // 
            // manageUsersToolStripMenuItem
            // 
            this.manageUsersToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addMembersToolStripMenuItem,
            this.removeMembersToolStripMenuItem});
            this.manageUsersToolStripMenuItem.Name = "manageUsersToolStripMenuItem";
            this.manageUsersToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.manageUsersToolStripMenuItem.Text = "Manage Users";
            // 
            // settingsToolStripMenuItem
            // 
            this.settingsToolStripMenuItem.Name = "settingsToolStripMenuItem";
            this.settingsToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.settingsToolStripMenuItem.Text = "Settings";
            this.settingsToolStripMenuItem.Click += new System.EventHandler(this.settingsToolStripMenuItem_Click_1);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 25);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.txtRoomText);
            this.splitContainer1.Panel1.Controls.Add(this.btnSend);
            this.splitContainer1.Panel1.Controls.Add(this.txtUserSend);
            this.splitContainer1.Panel1.Controls.Add(this.label1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.lstUsers);
            this.splitContainer1.Panel2.Controls.Add(this.lstRooms);
            this.splitContainer1.Panel2.Controls.Add(this.picToken);
            this.splitContainer1.Panel2.Controls.Add(this.lblToken);
            this.splitContainer1.Size = new System.Drawing.Size(566, 336);
            this.splitContainer1.SplitterDistance = 396;
            this.splitContainer1.TabIndex = 17;
            // 
            // txtRoomText
            // 
            this.txtRoomText.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtRoomText.Location = new System.Drawing.Point(12, 3);
            this.txtRoomText.Name = "txtRoomText";
            this.txtRoomText.ReadOnly = true;
            this.txtRoomText.Size = new System.Drawing.Size(381, 227);
            this.txtRoomText.TabIndex = 24;
            this.txtRoomText.Text = "";
            // 
            // btnSend
            // 
            this.btnSend.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSend.Location = new System.Drawing.Point(329, 271);
            this.btnSend.Name = "btnSend";
            this.btnSend.Size = new System.Drawing.Size(56, 53);
            this.btnSend.TabIndex = 22;
            this.btnSend.Text = "Send";
            this.btnSend.UseVisualStyleBackColor = true;
            this.btnSend.Click += new System.EventHandler(this.btnSend_Click_1);
            // 
            // txtUserSend
            // 
            this.txtUserSend.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtUserSend.Location = new System.Drawing.Point(12, 240);
            this.txtUserSend.Name = "txtUserSend";
            this.txtUserSend.Size = new System.Drawing.Size(311, 85);
            this.txtUserSend.TabIndex = 0;
            this.txtUserSend.Text = "";
            this.txtUserSend.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._send_KeyPress);
            this.txtUserSend.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.txtUserSend_PreviewKeyDown);
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(339, 245);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(35, 13);
            this.label1.TabIndex = 27;
            this.label1.Text = "label1";
            // 
            // lstUsers
            // 
            this.lstUsers.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lstUsers.FormattingEnabled = true;
            this.lstUsers.Location = new System.Drawing.Point(3, 3);
            this.lstUsers.Name = "lstUsers";
            this.lstUsers.Size = new System.Drawing.Size(160, 147);
            this.lstUsers.TabIndex = 29;
            // 
            // lstRooms
            // 
            this.lstRooms.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lstRooms.FormattingEnabled = true;
            this.lstRooms.Location = new System.Drawing.Point(3, 156);
            this.lstRooms.Name = "lstRooms";
            this.lstRooms.Size = new System.Drawing.Size(160, 69);
            this.lstRooms.TabIndex = 32;
            // 
            // addMembersToolStripMenuItem
            // 
            this.addMembersToolStripMenuItem.Name = "addMembersToolStripMenuItem";
            this.addMembersToolStripMenuItem.Size = new System.Drawing.Size(170, 22);
            this.addMembersToolStripMenuItem.Text = "Add Members";
            this.addMembersToolStripMenuItem.Click += new System.EventHandler(this.addMembersToolStripMenuItem_Click);
            // 
            // removeMembersToolStripMenuItem
            // 
            this.removeMembersToolStripMenuItem.Name = "removeMembersToolStripMenuItem";
            this.removeMembersToolStripMenuItem.Size = new System.Drawing.Size(170, 22);
            this.removeMembersToolStripMenuItem.Text = "Remove Members";
            this.removeMembersToolStripMenuItem.Click += new System.EventHandler(this.removeMembersToolStripMenuItem_Click);
            // 
            // picToken
            // 
            this.picToken.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.picToken.Image = global::AudibleChatClient.Properties.Resources.microphone;
            this.picToken.Location = new System.Drawing.Point(13, 240);
            this.picToken.Name = "picToken";
            this.picToken.Size = new System.Drawing.Size(92, 85);
            this.picToken.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picToken.TabIndex = 31;
            this.picToken.TabStop = false;
            this.picToken.Visible = false;
            // 
            // lblToken
            // 
            this.lblToken.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lblToken.Font = new System.Drawing.Font("Franklin Gothic Medium", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblToken.Location = new System.Drawing.Point(111, 240);
            this.lblToken.Name = "lblToken";
            this.lblToken.Size = new System.Drawing.Size(47, 85);
            this.lblToken.TabIndex = 30;
            this.lblToken.Text = "You Have The Token";
            this.lblToken.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblToken.Visible = false;
            // 
            // PrivateRoom
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(566, 361);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.toolStrip1);
            this.MinimumSize = new System.Drawing.Size(582, 399);
            this.Name = "PrivateRoom";
            this.Text = "PrivateRoom";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.PrivateRoom_FormClosed);
            this.Load += new System.EventHandler(this.PrivateRoom_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.PrivateRoom_KeyDown);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.PrivateRoom_KeyUp);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picToken)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.RichTextBox txtRoomText;
        private System.Windows.Forms.Button btnSend;
        private System.Windows.Forms.RichTextBox txtUserSend;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ListBox lstUsers;
        private System.Windows.Forms.ToolStripDropDownButton tsFile;
        private System.Windows.Forms.ToolStripMenuItem manageUsersToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem settingsToolStripMenuItem;
        private System.Windows.Forms.ListBox lstRooms;
        private System.Windows.Forms.PictureBox picToken;
        private System.Windows.Forms.Label lblToken;
        private System.Windows.Forms.ToolStripMenuItem addMembersToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem removeMembersToolStripMenuItem;

    }
}
